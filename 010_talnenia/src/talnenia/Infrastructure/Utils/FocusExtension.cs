/*
 * Lets a bound boolean move keyboard focus onto a Button: when the attached IsFocused value turns
 * from false to true, the button is focused through its dispatcher.
 */
using System.Windows;
using System.Windows.Controls;

namespace talnenia.Infrastructure.Utils
{
    public static class FocusExtension
    {
        public static DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(FocusExtension), new FrameworkPropertyMetadata(OnIsFocusedChanged));

        public static bool GetIsFocused(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(IsFocusedProperty, value);
        }

        public static void OnIsFocusedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var button = dependencyObject as Button;
            var newValue = (bool)dependencyPropertyChangedEventArgs.NewValue;
            var oldValue = (bool)dependencyPropertyChangedEventArgs.OldValue;

            // Acts only on a false-to-true change for an unfocused Button; the bound value must
            // return to false before it can refocus.
            if (button != null && newValue && !oldValue && !button.IsFocused)
            {
                // BeginInvoke queues the focus call to run after the current property change
                // finishes.
                button.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        button.Focus();
                    }
                    ));
            }
        }
    }
}
