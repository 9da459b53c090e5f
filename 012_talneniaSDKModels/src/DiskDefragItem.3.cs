/*
 * Fills the properties of one defragmentation finding from the JSON object held in rawModel,
 * reading each field through dynamic member access on the Newtonsoft.Json token. Counts and sizes
 * are copied as nullable numbers. The raw fragmentation value becomes a display percentage, and
 * nonzero byte sizes get formatted text. The fragmented-file list is rebuilt on every call. Any
 * exception stops the fill where it happened and is logged instead of being passed on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ACSkylar.Module;
using talnenia.Controller;
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public partial class DiskDefragItem : BaseProblemItem
    {
        /// <summary>
        /// Works on whatever rawModel holds when called, so rawModel must be set first; a value
        /// that is not a JObject leaves every property untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Deserialize()
        {
            try
            {
                if (rawModel is JObject)
                {
                    // Only a primitive token is cast here; a missing key, or an object or array
                    // value, leaves Overdue as it was.
                    if (((dynamic) rawModel).ADCCDENBEAMLCNFLCGLDKJKABEFIHNELE is JValue)
                    {
                        Overdue = (int?) ((dynamic) rawModel).ADCCDENBEAMLCNFLCGLDKJKABEFIHNELE;
                    }

                    // These explicit casts give null for a missing key and throw for a value that
                    // cannot convert, which skips all later steps to the catch.
                    FileSystem = (string) ((dynamic) rawModel).BPELDJCODPGGEKNDOKJJDFKLBKNJALBL;
                    FragmentedFiles = (long?) ((dynamic) rawModel).ANOEDKFEBOHMFBNHKNKPGOCGMCBPCGFK;
                    FragmentedFolders = (long?) ((dynamic) rawModel).FBFKLNFAAADACBCBFLBEPCCAODANCCIM;
                    Capacity = (long?) ((dynamic) rawModel).BKPHNIBCBELJOFKPKHPEDBBLPMENINHD;
                    FragmentedFilesSize = (long?) ((dynamic) rawModel).ENHENJGDKJAOAEIGGAIHOEIHBJHCKBGB;
                    DataFragmentedFiles = (long?) ((dynamic) rawModel).PIOGOBGLDKLAKMFFHEDFPFHOABHCNHCL;
                    DataFragmentedFolders = (long?) ((dynamic) rawModel).JOOHDIIHBOKKHLBANGDLNAOIMDAFCCOD;
                    DataFragmentedFilesSize = (long?) ((dynamic) rawModel).FDGHFICPABDHFNCDBGOIBDJFHENNGDNK;
                    if (((dynamic) rawModel).HCJODDEEHGHGLACJBDGFFMMIHIBKCAHC != null)
                    {
                        dynamic fragmentation = ((dynamic) rawModel).HCJODDEEHGHGLACJBDGFFMMIHIBKCAHC;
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
                    SystemDrive = ((dynamic) rawModel).MEHIKLGOKPLMACCPKHMAAPHFHEKFAMBD;
                    TotalFolders = ((dynamic) rawModel).JKODGAHMNODHMNEPJMAAJLDGHIIACKBC;
                    Drive = ((dynamic) rawModel).HFHLLAANCHPNGFLJELHDNELJIGCLLMLB;
                    VolumeName = ((dynamic) rawModel).OHMBOPAAEGIBAAGCNNPOPJJCDOODJMDH;
                    FreeSpace = ((dynamic) rawModel).AHBCIELFGBCFJAMAHLAJAIPMCBHMCFAP;
                    TotalFilesSize = ((dynamic) rawModel).CEFMFOOHKFLIHJCFNONFPEOCNILIKIPE;
                    TotalFiles = ((dynamic) rawModel).IHPJBFKPIOKPOBNIFMMBEBFHEAIMGAJB;
                    ExcessFragment = ((dynamic) rawModel).DIAOAMKKDEDFDPIMINHABGJNNHMCAIBA;
                    PagefileFragments = ((dynamic) rawModel).DBNCILPJJMNDKJANGLJCELFGFGAGNMOA;
                    DeFragmentedFiles = ((dynamic) rawModel).LGEHLEMGILGIDDMMGBAKDEPPEBCHIMCE;
                    DeFragmentedFolders = ((dynamic) rawModel).ANJEECFEKILELMIDBDMAPKECNEAFMGDO;
                    DataDeFragmentedFiles = ((dynamic) rawModel).BCCIMMNPPFPNKFIPKIINLOJLMHAFKJIK;
                    DataDeFragmentedFolders = ((dynamic) rawModel).NHECMMILEIDMCFAADKPNNEOPIBNENNOK;
                    DeFragmentedFilesSize = ((dynamic) rawModel).ELEIBONEMABJKPAGEMLBHKFPGCHFKPPM;
                    DataDeFragmentedFilesSize = ((dynamic) rawModel).PKKENCCICCINPDGNPAPJHFDFDGIIFLHC;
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
                    if (((dynamic) rawModel).AJKMANKIHFHCMMIGAKEJAAGDMJEBPKOC == null)
                    {
                        return;
                    }

                    // Each element is passed as a dynamic token to the FragmentedFile constructor.
                    foreach (dynamic file in (IEnumerable) ((dynamic) rawModel).AJKMANKIHFHCMMIGAKEJAAGDMJEBPKOC)
                    {
                        Files.Add(new FragmentedFile(file));
                    }
                }
            }
            catch
            {
                // The exception is swallowed, so callers see no failure. Properties set before it
                // keep their new values, and the whole raw JSON text goes to the log.
                Log.Error(((dynamic) rawModel).ToString(), Category.Info, Priority.None);
            }
        }
    }
}
