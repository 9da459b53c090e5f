/*
 * Groups power profiles into lists keyed by their Guid, and keeps for each Guid the Index of the
 * selected profile. AddProfile fills both dictionaries. SelectProfile and ParseSettings only
 * change selections for Guids that were already added, so profiles must be added before saved
 * settings are restored. GetSettings and ParseSettings save and restore the selections as a JSON
 * array of guid/index objects.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;

namespace SM.LiveBoost
{
    public class PowerProfileManager
    {
        Dictionary<string, List<PowerProfile>> _powerProfiles;
        Dictionary<string, int> _userPowerPlans;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddProfile(PowerProfile profile)
        {
            List<PowerProfile> prof;
            if (!_powerProfiles.ContainsKey(profile.Guid))
            {
                prof = new List<PowerProfile>();
                _powerProfiles.Add(profile.Guid, prof);
                // Only the first profile added for a Guid sets its initial selection; later
                // profiles join the list without changing it.
                _userPowerPlans.Add(profile.Guid, profile.Index);
            }
            else
            {
                prof = _powerProfiles[profile.Guid];
            }
            prof.Add(profile);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PowerProfile GetProfile(string profileId)
        {
            if (!_powerProfiles.ContainsKey(profileId))
                return null;
            // Resolves the stored index through the index search, which scans every group rather
            // than only this Guid's list.
            return GetProfile(_userPowerPlans[profileId]);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PowerProfile GetProfile(int index)
        {
            // Returns the first profile with a matching Index, in dictionary enumeration order, or
            // null if none matches.
            foreach (var item in _powerProfiles.Values)
                foreach (var i in item)
                    if (i.Index == index)
                        return i;
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectProfile(int index)
        {
            try
            {
                var profile = GetProfile(index);
                if (profile != null)
                {
                    // The Guid comes from the found profile, so the index selects within its own
                    // group; an unknown index changes nothing.
                    _userPowerPlans[profile.Guid] = index;
                }
            }
            catch
            {

            }

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSettings()
        {
            var array = new JArray();
            foreach (var item in _userPowerPlans.Keys)
            {
                var jItem = new JObject();
                jItem.Add("guid", item);
                jItem.Add("index", _userPowerPlans[item]);
                array.Add(jItem);
            }
            // Produces text such as [{"guid":"a","index":2}], one object per Guid.
            return array.ToString();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ParseSettings(string settings)
        {
            try
            {
                var array = JArray.Parse(settings);
                foreach (var jItem in array)
                {
                    // Unknown guids are skipped; bad JSON or a missing index jumps to the empty
                    // catch, keeping only entries applied before it.
                    var guid = (string)jItem["guid"];
                    if (_userPowerPlans.ContainsKey(guid))
                        _userPowerPlans[guid] = (int)jItem["index"];
                }
            }
            catch
            {

            }

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PowerProfileManager()
        {
            _powerProfiles = new Dictionary<string, List<PowerProfile>>();
            _userPowerPlans = new Dictionary<string, int>();
        }
    }
}
