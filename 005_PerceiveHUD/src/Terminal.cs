/*
 * Terminal is the console text box that PerceiveHUDWindow hosts (the product's own control, written
 * from the window's calls). The text before the current prompt is kept from editing; Enter closes
 * the line, splits it at white space into a Command (name, then args) and raises CommandEntered,
 * whose handler writes the output and asks for the next prompt. An empty line just gets a new
 * prompt. Ctrl+C with nothing selected raises AbortRequested. RegisteredCommands and
 * AdditionalCommands are the lists the host keeps on the terminal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PerceiveHUD
{
    public class Terminal : TextBox
    {
        public string Prompt { get; set; } = "> ";
        public Dictionary<string, string> RegisteredCommands { get; } = new Dictionary<string, string>();
        public List<string> AdditionalCommands { get; set; } = new List<string>();

        public event EventHandler<CommandEventArgs> CommandEntered;
        public event EventHandler<EventArgs> AbortRequested;

        // Where the open prompt line and its typed input begin in Text; -1 while no prompt is open.
        private int promptStart = -1;
        private int inputStart = -1;

        public Terminal()
        {
            FontFamily = new FontFamily("Consolas");
            TextWrapping = System.Windows.TextWrapping.Wrap;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        /// <summary>
        /// Starts a new line with the prompt, unless the open prompt is still empty.
        /// </summary>
        public void InsertNewPrompt()
        {
            if (inputStart != Text.Length)
            {
                if (Text.Length > 0 && !Text.EndsWith("\n"))
                {
                    Text += "\n";
                }
                promptStart = Text.Length;
                Text += Prompt;
                inputStart = Text.Length;
            }
            CaretIndex = Text.Length;
            ScrollToEnd();
        }

        /// <summary>
        /// Writes the line above the open prompt (at the end when none is open), keeping what is typed.
        /// </summary>
        public void InsertLineBeforePrompt(string line)
        {
            int at = promptStart < 0 ? Text.Length : promptStart;
            string insert = (at > 0 && Text[at - 1] != '\n' ? "\n" : "") + line + "\n";
            Text = Text.Insert(at, insert);
            if (promptStart >= 0)
            {
                promptStart += insert.Length;
                inputStart += insert.Length;
            }
            CaretIndex = Text.Length;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            KeepCaretInInput();
            base.OnPreviewTextInput(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control && SelectionLength == 0)
            {
                e.Handled = true;
                AbortRequested?.Invoke(this, EventArgs.Empty);
            }
            else if (e.Key == Key.Enter && inputStart >= 0)
            {
                e.Handled = true;
                string raw = Text.Substring(inputStart);
                string[] parts = raw.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                Text += "\n";
                promptStart = inputStart = -1;
                if (parts.Length == 0)
                {
                    InsertNewPrompt();
                }
                else
                {
                    CommandEntered?.Invoke(this, new CommandEventArgs(new Command(raw, parts[0], parts.Skip(1).ToArray())));
                }
            }
            else if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                KeepCaretInInput();
                e.Handled = e.Key == Key.Back && SelectionLength == 0 && CaretIndex <= inputStart;
            }
            base.OnPreviewKeyDown(e);
        }

        // Typing or deleting never reaches the text before the open prompt's input.
        private void KeepCaretInInput()
        {
            if (inputStart >= 0 && SelectionStart < inputStart)
            {
                CaretIndex = Text.Length;
            }
        }

        public class CommandEventArgs : EventArgs
        {
            public Command Command { get; private set; }

            public CommandEventArgs(Command command)
            {
                Command = command;
            }
        }
    }
}
