/*
 * Converts a JSON array of firewall entries into a list of typed items, reading each entry's
 * fields through run-time binding; the list constructor walks the array and passes each element to
 * the item constructor.
 */
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace talnenia.SDKModels
{
    public class FirewallItem
    {
        public string DisplayName { get; }
        public SecurityProductState State { get; }
        public bool? Enabled { get; }
        public bool? IsWindowsFW { get; }
        public bool? UseDomainPolicy { get; }

        public FirewallItem(dynamic item)
        {
            DisplayName = item.DisplayName;
            State = (SecurityProductState)item.State;
            Enabled = item.Enabled;
            IsWindowsFW = item.IsWindowsFW;
            UseDomainPolicy = item.UseDomainPolicy;
        }
    }

    public class FirewallItemList : List<FirewallItem>
    {
        public FirewallItemList(dynamic items)
        {
            // Input that is not a JArray, including null, leaves the list empty instead of
            // failing.
            if (items is JArray)
            {
                foreach (dynamic item in items)
                {
                    Add(new FirewallItem(item));
                }
            }
        }
    }
}
