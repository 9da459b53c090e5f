/*
 * Expands localized text from the project's resource table. A label is looked up first. Its {Name}
 * tokens are then filled from caller-set replacements or from other resource entries, repeating
 * while expansion changes the text. Last, {0}-style tokens take the call's arguments. Replacements
 * set through InitializeReplacement are shared static state, so they must be registered before the
 * strings that use them are localized.
 */
using System;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Locale_de_de.Properties;

namespace Locale_de_de
{

    public class LocaleControl : System.Windows.Controls.Control
    {
        private static ResourceManager _localResources;
        /// <summary>
        /// Caller-supplied token values, checked before resources, so a key here shadows a resource
        /// entry of the same name.
        /// </summary>
        private static Dictionary<string, string> _localReplacements;

        static LocaleControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LocaleControl), new FrameworkPropertyMetadata(typeof(LocaleControl)));
            _localResources = Locale_de_de.Properties.Resources.ResourceManager;
            _localReplacements = new Dictionary<string, string>();
        }

        public static void InitializeReplacement(string key, string value)
        {
            if (!_localReplacements.ContainsKey(key))
                _localReplacements.Add(key, value);
            else
                _localReplacements[key] = value;
        }

        public static string ReplaceRecurse(string S, params object[] args)
        {
            var origS = S;
            var regex = new Regex(@"\{(?<Token>\w+)\}");
            foreach (Match match in regex.Matches(S))
            {
                Group group = match.Groups["Token"];
                int index;
                if (int.TryParse(group.Value, out index))
                {
                    // Args are filled in once, after the last pass, so their text is never expanded.
                }
                else if (_localReplacements.ContainsKey(group.Value))
                    S = S.Replace(match.Value, _localReplacements[group.Value]);
                else
                {
                    var str = _localResources.GetString(group.Value);
                    if (str != null)
                        S = S.Replace(match.Value, str);
                }
            }
            // Another pass runs only if a brace remains and this pass changed something; for
            // example {Greeting} becoming "Hi {User}" needs a second pass to expand {User}.
            if (S.Contains("{") && S != origS)
                return ReplaceRecurse(S, args);

            return regex.Replace(S, m =>
            {
                int argIndex;
                // An out-of-range index keeps its {n} text, so {2} with two arguments stays
                // literal.
                return (int.TryParse(m.Groups["Token"].Value, out argIndex) && args.Length > argIndex)
                    ? (string)args[argIndex]
                    : m.Value;
            });
        }

        public static string LocalizeString(string label, params object[] args)
        {
            string str = _localResources.GetString(label);

            // A label missing from the resources yields null, and no expansion is attempted.
            return (str == null) ?str :ReplaceRecurse(str, args);
        }
    }
}
