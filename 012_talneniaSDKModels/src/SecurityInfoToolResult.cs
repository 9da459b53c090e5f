/*
 * Parses the JSON scan result into firewall, antivirus and antispyware lists, then derives summary
 * flags and comma-joined product names from them. Deserialize relies on base.Deserialize having
 * filled RawData first. When RawData is not a JObject, every summary property is left
 * unchanged.
 */
using Newtonsoft.Json.Linq;
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public class SecurityInfoToolResult : ToolResultModelBase
    {
        public bool? WindowsFwEnabled
        {
            get;
            set;
        }

        public bool? WindowsFwUseDomainPolicy
        {
            get;
            set;
        }

        public string InstalledAntiMalwareName
        {
            get;
            set;
        }
        
        public string DisabledAntiMalwareName
        {
            get;
            set;
        }

        public bool? AntivirusExists
        {
            get;
            set;
        }

        public bool? AntispywareExists
        {
            get;
            set;
        }

        public FirewallItemList FWList
        {
            get;
            set;
        }

        public AntivirusItemList AVList
        {
            get;
            set;
        }

        public AntiSpywareItemList ASList
        {
            get;
            set;
        }

        public SecurityInfoToolResult(object RawResult) : base(RawResult)
        {
        }

        public override void Deserialize()
        {
            base.Deserialize();

            // Only an object-shaped result is read; any other token skips all derivation.
            if (this.RawData is JObject)
            {
                AntivirusExists = false;
                FWList = new FirewallItemList(this.RawData.fwList);
                AVList = new AntivirusItemList(this.RawData.avList);
                ASList = new AntiSpywareItemList(this.RawData.asList);

                //Windows Firewall
                foreach (FirewallItem fw_item in FWList)
                {
                    // With several firewall entries, each pass overwrites both flags, so only the
                    // last entry counts; with none, both flags stay null.
                    WindowsFwEnabled = (fw_item.State == SecurityProductState.On) ? true : false;
                    WindowsFwUseDomainPolicy = fw_item.UseDomainPolicy;
                }

                //Antivirus
                string Seperator = "";
                string DisStringSeperator = "";

                // Enabled entries join InstalledAntiMalwareName and disabled ones join
                // DisabledAntiMalwareName; entries whose Enabled is null are skipped. For example,
                // A on, B off, C on gives "A, C" and "B".
                for (int i = 0; i < AVList.Count; i++)
                {
                    if (AVList[i].Enabled != null)
                    {
                        if (AVList[i].Enabled != null)
                        {
                            if (AVList[i].Enabled.Value == true)
                            {
                                this.InstalledAntiMalwareName += Seperator + AVList[i].DisplayName;
                                // The separator is empty before the first name, so the joined
                                // string has no leading comma.
                                Seperator = ", ";
                            }
                            else
                            {
                                this.DisabledAntiMalwareName += DisStringSeperator + AVList[i].DisplayName;
                                DisStringSeperator = ", ";
                            }
                        }
                    }
                }

                // Counts every entry, including those with null Enabled, so this can be true while
                // both name strings stay null.
                this.AntivirusExists = AVList.Count > 0;

                //Antispyware
                this.AntispywareExists = (ASList.Count > 0);
            }
        }

    }
}
