/*
 * A text box that reshapes every change into dash-separated groups of five, keeping at most 25
 * characters, and reports the new length to TextBoxEnteredEvents subscribers.
 */
using System.Windows;
using System.Windows.Controls;

namespace talnenia.Infrastructure.Utils
{
    public class MaskedTextBox : TextBox
    {
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            
            // Assigning Text re-enters this method, but formatting already formatted text gives
            // the same string, so it settles. The caret always jumps to the end, even after a
            // mid-text edit.
            Text = formatNumber(Text);
            CaretIndex = Text.Length;
            base.OnTextChanged(e);
            TextBoxEnteredEvents.FireTextEnteredEvent(Text.Length);
        }

        public static string FormatForSSN(string sb)
        {
            // The step is 6 because each dash shifts later text by one, and i < sb.Length prevents
            // a trailing dash. For example, 10 characters become ABCDE-ABCDE, and 25 characters
            // become 29 with four dashes.
            for (int i = 5; i < sb.Length && i < 29; i += 6)
            {
                sb = sb.Insert(i, "-");
            }

            return sb;
        }

        public static string formatNumber(string MaskedNum)
        {
            string num = MaskedNum.Replace("-", "").Replace("/", "");
            if (num.Length > 25)
            {
                num = num.Remove(25);
            }
            return FormatForSSN(num);
        }
    }
}
