/*
 * Code-behind that only loads the gear watermark control's markup.
 */
namespace SM.SystemMechanic {
    using System.Windows.Controls;

    public partial class GearWatermarkIconControl : UserControl {
        public GearWatermarkIconControl() {
            InitializeComponent();
        }
    }
}
