/*
 * Code-behind that only loads the title image control's markup.
 */
namespace SM.SystemMechanic {
    using System.Windows.Controls;

    public partial class talneniaSMTitleImageControl : UserControl {
        public talneniaSMTitleImageControl() {
            InitializeComponent();
        }
    }
}
