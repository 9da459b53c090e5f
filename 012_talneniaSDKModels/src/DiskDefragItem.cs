/*
 * Keeps one disk's defragmentation figures in nullable fields, so an unset count stays distinct
 * from zero. Each property setter stores the value and then raises a change notification named
 * after that property. The system-area figures and the Data-prefixed figures are parallel sets
 * that never read each other. The Left and AndFolders properties have no fields of their own: they
 * are computed from the stored counts on every read. Display strings (Txt, Fmt) are stored exactly
 * as given and are not rebuilt when the matching number changes.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using talnenia.Common;

namespace talnenia.SDKModels {
    public partial class DiskDefragItem : BaseProblemItem {
        private string fileSystem;

        private long? fragmentedFiles;

        private long? dataFragmentedFiles;

        private string dataFragmentedFilesTxt;

        private float? fileFragmentation;

        private string fileFragmentationTxt;

        private int fileFragmentationPercent;

        private long? fragmentedFolders;

        private long? dataFragmentedFolders;

        private long? fragmentedFilesSize;

        private long? dataFragmentedFilesSize;

        private string fragmentedFilesSizeFmt;

        private string dataFragmentedFilesSizeFmt;

        private long? deFragmentedFiles;

        private long? dataDeFragmentedFiles;

        private long? dataDeFragmentedFolders;

        private long? dataDeFragmentedFilesSize;

        private long? deFragmentedFoldersCount;

        private long? deFragmentedFilesSize;

        private string deFragmentedFilesSizeFmt;

        private string dataDeFragmentedFilesSizeFmt;

        private long? totalFiles;

        private bool? isAnalyzed;

        private long? freeSpace;

        private string freeSpaceFmt;

        private string totalSpaceFmt;

        private long? totalSpace;

        private long? usedSpace;

        private long? totalFolders;

        private long? dataTotalFiles;

        private long? dataTotalFolders;

        private int? progress;

        private List<FragmentedFile> fragmentedFileList;

        private int clusterCount;

        private int[] clusterMap;


        public string FileSystem {

            get {
                return fileSystem;
            }
            // Only code inside this class can assign the file system name, and a later assignment
            // is not announced to bindings.
            private set {
                fileSystem = value;
            }
        }

        public long? FragmentedFiles {

            get {
                return fragmentedFiles;
            }

            set {
                fragmentedFiles = value;
                // The value is stored before the notification, so a listener that reads the
                // property back sees the new value. The lambda lets the base class take the name
                // from the expression, so renaming the property keeps the notification in step.
                base.RaisePropertyChanged(() => FragmentedFiles);
            }
        }

        public long? DataFragmentedFiles {

            get {
                return dataFragmentedFiles;
            }

            set {
                dataFragmentedFiles = value;
                base.RaisePropertyChanged(() => DataFragmentedFiles);
            }
        }

        public string DataFragmentedFilesTxt {

            get {
                return dataFragmentedFilesTxt;
            }

            set {
                dataFragmentedFilesTxt = value;
                base.RaisePropertyChanged(() => DataFragmentedFilesTxt);
            }
        }

        public long? FragmentedFilesLeft {

            get {
                // Uses lifted nullable arithmetic: if any of the four counts is null, the whole
                // result is null. Folders count toward the total. Example: 120 files + 30 folders
                // - 100 - 20 gives 30.
                long? left = FragmentedFiles + FragmentedFolders - DeFragmentedFiles - DeFragmentedFolders;
                // Null and negative results both become 0. For example, 120 + 30 - 100 - 60 = -10
                // is reported as 0. An unset DeFragmentedFiles also yields 0 rather than null.
                return left.HasValue && left.Value >= 0L ? left : new long?(0L);
            }
        }

        public long? DataFragmentedFilesLeft {

            get {
                // Applies the same rule to the data area and uses only Data-prefixed counts. A
                // null input or a negative difference yields 0.
                long? left = DataFragmentedFiles + DataFragmentedFolders - DataDeFragmentedFiles - DataDeFragmentedFolders;
                return left.HasValue && left.Value >= 0L ? left : new long?(0L);
            }
        }

        public long? FragmentedFilesLeftSize {

            get {
                // Returns the fragmented size less the defragmented size, if one has been stored.
                return FragmentedFilesSize - (DeFragmentedFilesSize ?? 0L);
            }
        }

        public long? DataFragmentedFilesLeftSize {

            get {
                // Data-area mirror that subtracts DataDeFragmentedFilesSize, if set.
                return DataFragmentedFilesSize - (DataDeFragmentedFilesSize ?? 0L);
            }
        }

        public float? FileFragmentation {

            get {
                return fileFragmentation;
            }

            set {
                fileFragmentation = value;
                base.RaisePropertyChanged(() => FileFragmentation);
            }
        }

        public string FileFragmentationTxt {

            get {
                return fileFragmentationTxt;
            }

            set {
                fileFragmentationTxt = value;
                base.RaisePropertyChanged(() => FileFragmentationTxt);
            }
        }

        /// <summary>
        /// Non-nullable, so it reads 0 until assigned. It is stored independently of
        /// FileFragmentation and FileFragmentationTxt, and none of the three is derived from
        /// another.
        /// </summary>
        public int FileFragmentationPercent {

            get {
                return fileFragmentationPercent;
            }

            set {
                fileFragmentationPercent = value;
                base.RaisePropertyChanged(() => FileFragmentationPercent);
            }
        }

        public long? FragmentedFolders {

            get {
                return fragmentedFolders;
            }

            set {
                fragmentedFolders = value;
                base.RaisePropertyChanged(() => FragmentedFolders);
            }
        }

        public long? DataFragmentedFolders {

            get {
                return dataFragmentedFolders;
            }

            set {
                dataFragmentedFolders = value;
                base.RaisePropertyChanged(() => DataFragmentedFolders);
            }
        }

        public long? FragmentedFilesSize {

            get {
                return fragmentedFilesSize;
            }

            set {
                fragmentedFilesSize = value;
                base.RaisePropertyChanged(() => FragmentedFilesSize);
            }
        }

        public long? DataFragmentedFilesSize {

            get {
                return dataFragmentedFilesSize;
            }

            set {
                dataFragmentedFilesSize = value;
                base.RaisePropertyChanged(() => DataFragmentedFilesSize);
            }
        }

        public string FragmentedFilesSizeFmt {

            get {
                return fragmentedFilesSizeFmt;
            }

            set {
                fragmentedFilesSizeFmt = value;
                // Only stores the text; it is not formatted from FragmentedFilesSize. The two
                // match only if the caller sets both.
                base.RaisePropertyChanged(() => FragmentedFilesSizeFmt);
            }
        }

        public string DataFragmentedFilesSizeFmt {

            get {
                return dataFragmentedFilesSizeFmt;
            }

            set {
                dataFragmentedFilesSizeFmt = value;
                base.RaisePropertyChanged(() => DataFragmentedFilesSizeFmt);
            }
        }

        public long? DeFragmentedFiles {

            get {
                return deFragmentedFiles;
            }

            set {
                deFragmentedFiles = value;
                base.RaisePropertyChanged(() => DeFragmentedFiles);
            }
        }

        public long? DeFragmentedFilesAndFolders {

            get {
                // Reads the backing fields directly. deFragmentedFoldersCount is the field behind
                // the DeFragmentedFolders property used by FragmentedFilesLeft. If either
                // part is null the sum is null, and unlike the Left properties it is neither
                // clamped nor defaulted to 0.
                long? files = deFragmentedFiles;
                long? folders = deFragmentedFoldersCount;
                long? total = files + folders;
                return total;
            }
        }

        public long? DataDeFragmentedFiles {

            get {
                return dataDeFragmentedFiles;
            }

            set {
                dataDeFragmentedFiles = value;
                base.RaisePropertyChanged(() => DataDeFragmentedFiles);
            }
        }

        public long? DataDeFragmentedFolders {

            get {
                return dataDeFragmentedFolders;
            }

            set {
                dataDeFragmentedFolders = value;
                base.RaisePropertyChanged(() => DataDeFragmentedFolders);
            }
        }

        public long? DataDeFragmentedFilesAndFolders {

            get {
                // A null on either side makes the total null; for example, 40 and null give null,
                // not 40.
                long? files = dataDeFragmentedFiles;
                long? folders = dataDeFragmentedFolders;
                long? total = files + folders;
                return total;
            }
        }

        public long? DataDeFragmentedFilesSize {

            get {
                return dataDeFragmentedFilesSize;
            }

            set {
                dataDeFragmentedFilesSize = value;
                // Setting this lowers DataFragmentedFilesLeftSize, because that property
                // subtracts this value from DataFragmentedFilesSize.
                base.RaisePropertyChanged(() => DataDeFragmentedFilesSize);
            }
        }
    }
}
