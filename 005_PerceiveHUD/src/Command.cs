/*
 * Command holds an uppercased command name, a copied argument list and the raw text. It can render
 * itself through caller-supplied format strings, map its name to a CommandResponses value, falling
 * back to RAW, and schedule an action once after a delay.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace PerceiveHUD
{
    public class Command
    {
        [DllImport("kernel32.dll", EntryPoint = "FreeConsole")]
        public static extern bool FreeConsole();

        public string Raw { get; private set; }
        public string Name { get; private set; }
        public List<string> Args { get; private set; }

        /// <summary>
        /// The args are copied into a new list, so later changes to the caller's array do not reach
        /// Args.
        /// </summary>
        public Command(string raw, string name, string[] args)
        {
            Raw = raw;
            Name = name.ToUpper();
            Args = new List<string>();
            foreach (string arg in args)
            {
                Args.Add(arg);
            }
        }

        /// <summary>
        /// Example: formats "{0}", " {0}", ", {0}" and "." with Name HELP and args a, b give "HELP
        /// a, b.".
        /// </summary>
        public string GetDescription(string commandFormat, string firstArgFormat, string otherArgsFormat, string end)
        {
            string desc = string.Format(commandFormat, Name);
            if (Args.Count > 0)
            {
                desc += string.Format(firstArgFormat, Args[0]);
            }
            for (int i = 1; i < Args.Count; i++)
            {
                desc += string.Format(otherArgsFormat, Args[i]);
            }
            return desc + end;
        }

        public CommandResponses Process()
        {
            try
            {
                // Enum.Parse also accepts numeric text, so "3" yields HELP.
                return (CommandResponses)Enum.Parse(typeof(CommandResponses), Name.ToUpper());
            }
            catch
            {
                string name = Name.ToUpper();
                if (name == "Q")
                {
                    return CommandResponses.EXIT;
                }
                return CommandResponses.RAW;
            }
        }

        /// <summary>
        /// Each pending timer is kept in this list so it stays referenced until it fires.
        /// </summary>
        private static List<Timer> uniqueTimerRefs = new List<Timer>();
        private static object timerLock = new object();
        public static void SetTimeout(Action action, int delayInMilliseconds)
        {
            TimerCallback tcb = null;
            Timer timerItem = null;
            // The callback drops its own timer from the list and disposes it before running the
            // action, so each action runs once.
            tcb = delegate (object state)
            {
                lock (timerLock) { uniqueTimerRefs.Remove(timerItem); }
                timerItem.Dispose();
                action();
            };

            // Assigning timerItem inside the lock means a callback that fires early waits here
            // until the assignment is done.
            lock (timerLock)
            {
                uniqueTimerRefs.Add(timerItem = new Timer(tcb, null, delayInMilliseconds, Timeout.Infinite));
            }
        }

        public enum CommandResponses 
        { 
            CONNECT = 0,
            DISCONNECT = 1,
            EXIT = 2,
            HELP = 3,
            FLOAT = 4,
            TOKEN = 5,
            CHECK = 6,
            RAW = 7
        }
    }
}
