/*
 * Runs a draggable command console window. Once the window has loaded, it hooks the terminal's
 * command event and classifies each entered command through Command.Process. Each command is then
 * answered locally, routed to the host's TerminalEvent, or used to drive the single session object
 * held in Perceptions. The host supplies three callbacks (a session factory, an exit notice and a
 * command replier), which must be set before commands arrive. Every handled command ends by
 * appending its output text, which may be empty, and inserting a fresh prompt. AppendTextBox lets
 * other threads push lines onto the console through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Threading;
using Microsoft.Win32;

namespace PerceiveHUD
{
    public partial class PerceiveHUDWindow : Window
    {
        /// <summary>
        /// Holds the open session, if any; the shown code adds to it only when it is empty, so it
        /// holds zero or one item, and members on it are bound at runtime, so a session lacking
        /// Name, Done or ProcessToken throws when called.
        /// </summary>
        public List<dynamic> Perceptions;
        /// <summary>
        /// These three are null until the host assigns them and are invoked without a null check,
        /// so each must be set before the command that uses it is entered.
        /// </summary>
        public NewPerceptionCallback newPerception = null;
        public RetaliationEventCallback RetaliationEvent = null;
        public TerminalEventCallback TerminalEvent = null;

        public PerceiveHUDWindow()
        {
            InitializeComponent();
            Perceptions = new List<dynamic>();
            HUDTerminal.Prompt = "C:/Users/Public/PTRG> ";
            // Terminal wiring, command registration and the banner wait for Loaded, so the
            // terminal control exists and can take focus.
            this.Loaded += new RoutedEventHandler(delegate (object s, RoutedEventArgs e)
            {
                HUDTerminal.CommandEntered += new EventHandler<Terminal.CommandEventArgs>(delegate (object ss, Terminal.CommandEventArgs ee)
                {
                    string cmdOutput = "";
                    // Any response not listed below leaves cmdOutput empty, so only a new prompt
                    // is shown.
                    switch (ee.Command.Process())
                    {
                        case Command.CommandResponses.EXIT:
                            // The host is told first, then this window is hidden rather than
                            // closed, so the instance, its callbacks and its session survive and
                            // it can be shown again.
                            RetaliationEvent.Invoke("[$$$ CONNECTION OVERLOADED RECONNECT YOURSELF $$$]");
                            foreach (Window w in Application.Current.Windows)
                            {
                                // The reference comparison means only this instance is hidden,
                                // even if other windows of the same type are open.
                                if (w.GetType().Name == "PerceiveHUDWindow" && w == this)
                                {
                                    w.Visibility = Visibility.Hidden;
                                }
                            }
                            break;

                        case Command.CommandResponses.RAW:
                            cmdOutput = TerminalEvent.Invoke(ee.Command.Name, ee.Command.Args);
                            break;
                        case Command.CommandResponses.HELP:
                            cmdOutput = "[##### UNIVERSAL PTRG HELP #####]";
                            foreach(KeyValuePair<string, string> c in HUDTerminal.RegisteredCommands)
                            {
                                // Integer division pads short keys: a 5-character key gives 2 - 0
                                // = 2 "> " pairs, an 8-character key gives 1, and any key of 12 or
                                // more characters, such as the registered ones, gives zero or
                                // less, so the loop adds nothing.
                                int s2 = 2 - c.Key.Length / 6;
                                cmdOutput += "\n[##### ### #####] #" + c.Key;
                                for(int i2 = 0; i2 < s2; i2++)
                                {
                                    cmdOutput += "> ";
                                }
                                cmdOutput += ">##### " + c.Value + "\n";
                            }
                            // After the local list, the host's reply to the same command is
                            // appended, so the host can add its own help lines.
                            cmdOutput += TerminalEvent.Invoke(ee.Command.Name, ee.Command.Args);
                            break;
                        case Command.CommandResponses.CHECK:
                            cmdOutput = TerminalEvent.Invoke(ee.Command.Name, ee.Command.Args);
                            break;

                        case Command.CommandResponses.CONNECT:
                            // A session is created only when none is held; on success cmdOutput
                            // stays empty and just the prompt follows.
                            if (Perceptions.Count < 1)
                            {
                                dynamic newP = newPerception.Invoke();
                                // The session is given its display prefix before it is stored.
                                newP.Name("[PTRG]: ");
                                Perceptions.Add(newP);
                            }
                            else
                            {
                                cmdOutput = "[##### UNEXPECTED PTRG RECONNECT REQUEST #####]";
                            }
                            break;
                        case Command.CommandResponses.DISCONNECT:
                            if (Perceptions.Count == 1)
                            {
                                // The session is dropped only when its Done call returns true;
                                // otherwise it stays held and the user is told the disconnect
                                // failed.
                                if (Perceptions[0].Done())
                                {
                                    Perceptions.Clear();
                                    cmdOutput = "[##### CONNECTION TERMINATED #####]";
                                }
                                else
                                {
                                    cmdOutput = "[##### COULD NOT DISCONNECT #####]";
                                }
                            }
                            else
                            {
                                cmdOutput = "[##### CONNECTION ALREADY CLOSED #####]";
                            }
                            break;
                        case Command.CommandResponses.FLOAT:
                            if (Perceptions.Count == 1)
                            {
                                // Both FLOAT and TOKEN need an open session, and the session's
                                // ProcessToken return value becomes the printed output.
                                cmdOutput = Perceptions[0].ProcessToken("FLOAT");
                            }
                            else
                            {
                                cmdOutput = "[##### LIFE-PRESERVATION PROTOCOL ALREADY INITIATED #####]";
                            }
                            break;
                        case Command.CommandResponses.TOKEN:
                            if (Perceptions.Count == 1)
                            {
                                // Arguments are rejoined with single spaces, so args "a" and "b"
                                // reach the session as "a b".
                                cmdOutput = Perceptions[0].ProcessToken("TOKEN", string.Join(" ", ee.Command.Args));
                            }
                            else
                            {
                                cmdOutput = "[##### LIFE-PRESERVATION PROTOCOL ALREADY INITIATED #####]";
                            }
                            break;
                    }
                    // Output is appended to the terminal text before the new prompt, so it appears
                    // above the next input line.
                    HUDTerminal.Text += cmdOutput;
                    HUDTerminal.InsertNewPrompt();
                });

                HUDTerminal.AbortRequested += new EventHandler<EventArgs>(delegate (object ss, EventArgs ee) {
                    MessageBox.Show("[##### ABORT CONFIRMATION SIGNALED #####]");
                });

                // Each key carries the prompt text as a prefix, and each value is the description
                // shown by HELP.
                HUDTerminal.RegisteredCommands.Add("C:/Users/Public/PTRG> Make Killing Easier", "Increases connection speed to verified SEARCH agents");
                HUDTerminal.RegisteredCommands.Add("C:/Users/Public/PTRG> Make Finding Easier", "Allows connection through crashed NCN encryptions");
                HUDTerminal.RegisteredCommands.Add("C:/Users/Public/PTRG> Make Living Easier", "Demand first tier of NCN adhesion resolution, based on RIG oath");
                HUDTerminal.RegisteredCommands.Add("C:/Users/Public/PTRG> Make Removal Easier", "Allows HUD admin to verify NCN knowledge");
                HUDTerminal.RegisteredCommands.Add("C:/Users/Public/PTRG> Make Depicting Easier", "With older active connections, allows read-only access to mail array");

                HUDTerminal.Text += "\n      ___          ___          ___          ___          ___          ___\n" +
                                        "     /  /\\        /  /\\        /__/\\        /  /\\        /  /\\        /__/|\n" +
                                        "    /  /::\\      /  /::\\      _\\_ \\:\\      /  /::\\      /  /::\\      |  |:|\n" +
                                        "   /  /:/\\:\\    /  /:/\\:\\    /__/\\ \\:\\    /  /:/\\:\\    /  /:/\\:\\     |  |:|\n" +
                                        "  /  /::\\ \\:\\  /  /:/  \\:\\  _\\_ \\:\\ \\:\\  /  /:/~/::\\  /  /::\\ \\:\\  __|  |:|\n" +
                                        " /__/:/\\:\\_\\:\\/__/:/ \\__\\:\\/__/\\ \\:\\ \\:\\/__/:/ /:/\\:\\/__/:/\\:\\_\\:\\/__/\\_|:|____\n" +
                                        " \\  \\:\\/:/__/\\  \\:\\ /  /:/\\  \\:\\ \\:\\_\\/\\  \\:\\/:/__\\/\\  \\:\\/:/__\\/\\  \\:\\/:::::/\n" +
                                        "  \\  \\::/    \\  \\:\\  /:/  \\  \\:\\_\\:\\   \\  \\::/      \\  \\::/     \\  \\::/~~~~\n" +
                                        "   \\  \\:\\     \\  \\:\\/:/    \\  \\:\\/:/    \\  \\:\\       \\  \\:\\      \\  \\:\\\n" +
                                        "    \\  \\:\\     \\  \\::/      \\  \\::/      \\  \\:\\       \\  \\:\\      \\  \\:\\\n" +
                                        "     \\__\\/      \\__\\/        \\__\\/        \\__\\/        \\__\\/       \\__\\/\n\n";
                HUDTerminal.Text += "[##### PERCEPTION REPRESENTATION TERMINAL GATE #####]\n";
                HUDTerminal.Text += "[####### SUBJUGATING NCN STANDARD IMPROVEMENTS ######]\n";
                HUDTerminal.Text += "[######### ZORYA AF QUALIFIED CLEARANCE TIER ########]\n";

                HUDTerminal.Text += "\n[UPLINK CONFIGURATION COMPLETED]\n";
                // The first prompt comes after the banner, and focus moves to the terminal so
                // typing goes straight into it.
                HUDTerminal.InsertNewPrompt();
                HUDTerminal.Focus();
            });
        }

        public void SetAdditionalTerminalCommands(List<string> AdditionalCommands)
        {
            // The list is assigned by reference, so later changes the caller makes to it are seen
            // by the terminal.
            HUDTerminal.AdditionalCommands = AdditionalCommands;
        }

        public void AppendTextBox(string s)
        {
            // Invoke is synchronous, so a caller on another thread blocks until the line has been
            // rendered at Render priority; the text goes above the current prompt, then the prompt
            // is renewed.
            HUDTerminal.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
            {
                HUDTerminal.InsertLineBeforePrompt(s);
                HUDTerminal.InsertNewPrompt();
            }));
        }

        private void PerceiveHUDWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is called only while the left button is down, which WPF requires; holding
            // left Alt keeps ordinary clicks on the terminal from starting a drag.
            if (Keyboard.IsKeyDown(Key.LeftAlt) && e.ChangedButton == MouseButton.Left && e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// The exit handler passes only the message, so args takes its default of null.
        /// </summary>
        public delegate void RetaliationEventCallback(string cmd, string[] args = null);
        /// <summary>
        /// The returned string is printed verbatim as the command's output.
        /// </summary>
        public delegate string TerminalEventCallback(string cmd, List<string> args);
        public delegate dynamic NewPerceptionCallback();
    }
}
