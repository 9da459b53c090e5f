/*
 * A tool's profiles by name, built from the Profiles array of the tool's raw description. Reading
 * a name that is not there gives null.
 */
using System.Collections.Generic;

namespace talnenia.SDKModels
{
    public class ProfileList : Dictionary<string, ToolProfile>
    {
        internal ProfileList(ToolModelBase model)
        {
            dynamic profiles = ((dynamic)model.RawData)?.Profiles;
            if (profiles == null)
                return;
            foreach (dynamic raw in profiles)
            {
                ToolProfile profile = new ToolProfile(raw, model);
                base[profile.Name] = profile;
            }
        }

        public new ToolProfile this[string profileName]
        {
            get { return profileName != null && TryGetValue(profileName, out var profile) ? profile : null; }
        }
    }
}
