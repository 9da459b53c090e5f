/*
 * Holds the result of a machine audit. Audit collects Product entries, and each Product carries a
 * parsed ProductVersion, uninstall and location strings, optional raw registry XML, and a list of
 * RegistryAudit entries that pair a description with a status. ProductVersion turns a dotted
 * version string into four integers and prints them back in the same dotted form.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cleanup
{
    public class Audit
    {
        // This class holds the products detected on the PC

        public List<Product> DetectedProducts;

        public Audit()
        {
            DetectedProducts = new List<Product>();
        }
    }

    public class ProductVersion
    {
        public int Major { get; set; } = 0;
        public int Minor { get; set; } = 0;
        public int Release { get; set; } = 0;
        public int Build { get; set; } = 0;

        /// <summary>
        /// Null input leaves all four parts at 0, and so does any string without exactly four
        /// dot-separated parts: "1.2.3" stays 0.0.0.0. Each part that is not an integer becomes -1,
        /// so "1.x.3.4" gives 1.-1.3.4.
        /// </summary>
        public ProductVersion(string versionString)
        {
            if (versionString == null)
                return;
            string[] parts = versionString.Split('.');
            if (parts.Length == 4)
            {
                int result = 0;
                Major = Int32.TryParse(parts[0], out result) ? result : -1;
                Minor = Int32.TryParse(parts[1], out result) ? result : -1;
                Release = Int32.TryParse(parts[2], out result) ? result : -1;
                Build = Int32.TryParse(parts[3], out result) ? result : -1;
            }
        }

        public override string ToString()
        {
            return String.Join(".", Major, Minor, Release, Build);
        }
    }

    // This class describes a problem found in scanning and its status

    public class RegistryAudit
    {
        public string Description { get; set; }
        public string Status { get; set; }
    }

    // This class holds all relevant information about a product installed on the machine

    public class Product
    {
        public string Name;
        public ProductVersion Version;
        public List<RegistryAudit> RegistryAudit;
        public string RegistryXML;
        public string UninstallString;
        public string InstallLocation;
        public string InstallLanguage;

        /// <summary>
        /// RegistryXML and InstallLanguage are left null here, and the RegistryAudit list starts
        /// out empty rather than null.
        /// </summary>
        public Product(string name)
        {
            Name = name;
            Version = null;
            UninstallString = null;
            InstallLocation = null;
            RegistryAudit = new List<RegistryAudit>();
        }
    }
}
