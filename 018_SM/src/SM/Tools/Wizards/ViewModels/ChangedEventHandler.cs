/*
 * A change-notification delegate with the usual sender and EventArgs shape, so any method with
 * that signature can subscribe.
 */
namespace SM.Tools.Wizards.ViewModels {
    public delegate void ChangedEventHandler(object sender, System.EventArgs e);
}
