/*
 * What CommonUtil.GetProductStatusInfo found about the security products on this machine.
 */
namespace talnenia.Common
{
    public class ProductStatusInfo
    {
        /// <summary>How many antivirus products Windows Security Center lists.</summary>
        public int AntiVirusQuantity { get; set; }
    }
}
