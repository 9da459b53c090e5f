/*
 * Fills the properties of one defragmentation finding from the JSON object held in RawData,
 * reading each field through dynamic member access on the Newtonsoft.Json token. Counts and sizes
 * are copied as nullable numbers. The raw fragmentation value becomes a display percentage, and
 * nonzero byte sizes get formatted text. The fragmented-file list is rebuilt on every call. Any
 * exception stops the fill where it happened and is logged instead of being passed on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using talnenia.Controller;
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public partial class DiskDefragItem : BaseProblemItem
    {
        /// <summary>
        /// Works on whatever RawData holds when called, so RawData must be set first; a value
        /// that is not a JObject leaves every property untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Deserialize()
        {
            try
            {
                if (RawData is JObject)
                {
                    // Only a primitive token is cast here; a missing key, or an object or array
                    // value, leaves Overdue as it was.
                    if (((dynamic) RawData).ADCCDENBEAMLCNFLCGLDKJKABEFIHNELE is JValue)
                    {
                        Overdue = (int?) ((dynamic) RawData).ADCCDENBEAMLCNFLCGLDKJKABEFIHNELE;
                    }

                    // These explicit casts give null for a missing key and throw for a value that
                    // cannot convert, which skips all later steps to the catch.
                    FileSystem = (string) ((dynamic) RawData).BPELDJCODPGGEKNDOKJJDFKLBKNJALBL;
                    FragmentedFiles = (long?) ((dynamic) RawData).ANOEDKFEBOHMFBNHKNKPGOCGMCBPCGFK;
                    FragmentedFolders = (long?) ((dynamic) RawData).FBFKLNFAAADACBCBFLBEPCCAODANCCIM;
                    Capacity = (long?) ((dynamic) RawData).BKPHNIBCBELJOFKPKHPEDBBLPMENINHD;
                    FragmentedFilesSize = (long?) ((dynamic) RawData).ENHENJGDKJAOAEIGGAIHOEIHBJHCKBGB;
                    DataFragmentedFiles = (long?) ((dynamic) RawData).PIOGOBGLDKLAKMFFHEDFPFHOABHCNHCL;
                    DataFragmentedFolders = (long?) ((dynamic) RawData).JOOHDIIHBOKKHLBANGDLNAOIMDAFCCOD;
                    DataFragmentedFilesSize = (long?) ((dynamic) RawData).FDGHFICPABDHFNCDBGOIBDJFHENNGDNK;
                    if (((dynamic) RawData).HCJODDEEHGHGLACJBDGFFMMIHIBKCAHC != null)
                    {
                        dynamic fragmentation = ((dynamic) RawData).HCJODDEEHGHGLACJBDGFFMMIHIBKCAHC;
                        // Any value above 0 up to 9 shows as 5. For example, 3 gives 5 and 27
                        // gives 27, while 0 or a negative value keeps the previous percent and
                        // FileFragmentation still takes the raw value.
                        if (fragmentation > 0 && fragmentation <= 9)
                        {
                            FileFragmentationPercent = 5;
                        }
                        else if (fragmentation > 0)
                        {
                            FileFragmentationPercent = Convert.ToInt32(fragmentation);
                        }

                        FileFragmentation = fragmentation;
                    }
                    else
                    {
                        FileFragmentationPercent = 0;
                        FileFragmentation = 0;
                    }

                    // A null or zero size leaves the formatted text as it was; a positive size
                    // becomes the FormatBytes text wrapped in parentheses.
                    if (FragmentedFilesSize != null && FragmentedFilesSize > 0)
                    {
                        FragmentedFilesSizeFmt = "(" + Utils.FormatBytes((long) FragmentedFilesSize) + ")";
                    }

                    if (DataFragmentedFilesSize != null && DataFragmentedFilesSize > 0)
                    {
                        DataFragmentedFilesSizeFmt = "(" + Utils.FormatBytes((long) DataFragmentedFilesSize) + ")";
                    }

                    // Each token is converted at run time to the property's declared type, so a
                    // mismatched value throws into the catch.
                    SystemDrive = ((dynamic) RawData).MEHIKLGOKPLMACCPKHMAAPHFHEKFAMBD;
                    TotalFolders = ((dynamic) RawData).JKODGAHMNODHMNEPJMAAJLDGHIIACKBC;
                    Drive = ((dynamic) RawData).HFHLLAANCHPNGFLJELHDNELJIGCLLMLB;
                    VolumeName = ((dynamic) RawData).OHMBOPAAEGIBAAGCNNPOPJJCDOODJMDH;
                    FreeSpace = ((dynamic) RawData).AHBCIELFGBCFJAMAHLAJAIPMCBHMCFAP;
                    TotalFilesSize = ((dynamic) RawData).CEFMFOOHKFLIHJCFNONFPEOCNILIKIPE;
                    TotalFiles = ((dynamic) RawData).IHPJBFKPIOKPOBNIFMMBEBFHEAIMGAJB;
                    ExcessFragment = ((dynamic) RawData).DIAOAMKKDEDFDPIMINHABGJNNHMCAIBA;
                    PagefileFragments = ((dynamic) RawData).DBNCILPJJMNDKJANGLJCELFGFGAGNMOA;
                    DeFragmentedFiles = ((dynamic) RawData).LGEHLEMGILGIDDMMGBAKDEPPEBCHIMCE;
                    DeFragmentedFolders = ((dynamic) RawData).ANJEECFEKILELMIDBDMAPKECNEAFMGDO;
                    DataDeFragmentedFiles = ((dynamic) RawData).BCCIMMNPPFPNKFIPKIINLOJLMHAFKJIK;
                    DataDeFragmentedFolders = ((dynamic) RawData).NHECMMILEIDMCFAADKPNNEOPIBNENNOK;
                    DeFragmentedFilesSize = ((dynamic) RawData).ELEIBONEMABJKPAGEMLBHKFPGCHFKPPM;
                    DataDeFragmentedFilesSize = ((dynamic) RawData).PKKENCCICCINPDGNPAPJHFDFDGIIFLHC;
                    if (DeFragmentedFilesSize != null && DeFragmentedFilesSize > 0)
                    {
                        DeFragmentedFilesSizeFmt = "(" + Utils.FormatBytes((long) DeFragmentedFilesSize) + ")";
                    }

                    if (DataDeFragmentedFilesSize != null && DataDeFragmentedFilesSize > 0)
                    {
                        DataDeFragmentedFilesSizeFmt = "(" + Utils.FormatBytes((long) DataDeFragmentedFilesSize) + ")";
                    }

                    // The list is replaced before the null check, so a missing file array leaves
                    // an empty list rather than entries from an earlier call.
                    Files = new List<FragmentedFile>();
                    if (((dynamic) RawData).AJKMANKIHFHCMMIGAKEJAAGDMJEBPKOC == null)
                    {
                        return;
                    }

                    // Each element is passed as a dynamic token to the FragmentedFile constructor.
                    foreach (dynamic file in (IEnumerable) ((dynamic) RawData).AJKMANKIHFHCMMIGAKEJAAGDMJEBPKOC)
                    {
                        Files.Add(new FragmentedFile(file));
                    }
                }
            }
            catch
            {
                // The exception is swallowed, so callers see no failure. Properties set before it
                // keep their new values, and the whole raw JSON text goes to the log.
                Log.Error(((dynamic) RawData).ToString(), Category.Info, Priority.None);
            }
        }
    }
}
