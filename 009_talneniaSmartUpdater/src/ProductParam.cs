/*
 * Holds the strings that describe one product install: display text, installer URL and file name,
 * the reply sent after installing, a tool id and history text. It is a plain mutable holder with
 * no validation, so every property is null until set. ProductInstaller and the download window
 * read these values while downloading and launching the installer.
 */
using System.Runtime.CompilerServices;

namespace talnenia.SmartUpdater
{
    public class ProductParam
    {
        private string productTxt;
        private string installersetup_URL;
        private string installerFile;
        private string installed;
        private string productToolId;
        private string historyTxt;

        /// <summary>
        /// Copied into the window's Downloading_Product_Txt when the background install starts.
        /// </summary>
        public string ProductTxt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return productTxt;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                productTxt = value;
            }
        }

        /// <summary>
        /// Logged and passed to UpdaterUtil.DownloadFile as the source.
        /// </summary>
        public string InstallerSetup_URL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return installersetup_URL;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                installersetup_URL = value;
            }
        }
        /// <summary>
        /// Combined with the updater folder as the download target; its name without extension is
        /// the process name that is polled.
        /// </summary>
        public string InstallerFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return installerFile;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                installerFile = value;
            }
        }
        /// <summary>
        /// Sent through CommonUtil.ResponseToPipeRequest after the installer is launched.
        /// </summary>
        public string Installed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return installed;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                installed = value;
            }
        }
        /// <summary>
        /// Passed, together with HistoryTxt, to both history inserts for this product.
        /// </summary>
        public string ProductToolId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return productToolId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                productToolId = value;
            }
        }
        public string HistoryTxt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return historyTxt;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                historyTxt = value;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProductParam()
        {
        }
    }
}
