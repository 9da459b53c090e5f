/*
 * Turns parts of a Windows machine's state into XML strings and detects known installed products
 * from the registry. AuditFilePathToXML walks a folder tree. AuditRegistryKey and
 * AuditActiveCoreRegistry dump fixed registry keys through the mutually recursive WriteSubKeyToXML
 * and WriteKeyRecursivelyToXML. AuditSystem scans the Uninstall keys of the CurrentUser and
 * LocalMachine hives and returns an Audit of matching Products. Each XML builder writes into a
 * MemoryStream through a UTF-8 writer and returns the decoded text. On an exception it shows the
 * message and stack trace in message boxes and returns an empty string, so callers cannot tell a
 * failure apart from an empty result.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace Cleanup
{
    public class CleanupControl : Control
    {
        static CleanupControl()
        {
            // Overriding DefaultStyleKey makes WPF look up a style keyed by this type, usually
            // from the theme's generic resource dictionary. Without it the control would pick up
            // the base Control style instead.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CleanupControl), new FrameworkPropertyMetadata(typeof(CleanupControl)));
        }

        //Test showbox
        public static void Showbox()
        {
            MessageBox.Show("Test");
        }

        /// <summary>
        /// Produces a document whose root element is named "FileData", the same name used later for
        /// each file entry, and which wraps a single nested FolderData tree. An error anywhere in
        /// the walk, such as a missing folder or a subfolder that cannot be listed, aborts the
        /// whole dump, and the result is "".
        /// </summary>
        public static string AuditFilePathToXML(string pathToFolder)
        {
            try
            {
            // UTF8Encoding(false) writes no byte-order mark, so the decoded string does not begin
            // with a U+FEFF character.
            using (var view = new MemoryStream())
            using (var writer = new XmlTextWriter(view, new UTF8Encoding(false)) { Formatting = Formatting.Indented })
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("FileData");
                WriteFolderDataRecursivelyToXML(pathToFolder, writer);
                writer.WriteEndElement();
                writer.WriteEndDocument();
                // Close flushes the writer's buffered output into the MemoryStream before ToArray
                // reads it. MemoryStream.ToArray still works after the stream is closed.
                writer.Close();
                return Encoding.UTF8.GetString(view.ToArray());
            }
            }
            catch (Exception ex)
            {
                // Two boxes are shown one after the other, and then execution falls through to the
                // empty-string return below.
                MessageBox.Show(ex.Message);
                MessageBox.Show(ex.StackTrace);
            }

            return "";
        }

        /// <summary>
        /// Depth-first walk in which subfolders are written before the folder's own files. For C:\A
        /// holding subfolder B and file f.txt the output is FolderData(A) containing FolderData(B)
        /// and then FileData(f.txt). Every path opens exactly one FolderData and closes it before
        /// returning, which keeps the nesting balanced across the recursion.
        /// </summary>
        private static void WriteFolderDataRecursivelyToXML(string PathToFiles, XmlTextWriter x)
        {
            DirectoryInfo theFolder = new DirectoryInfo(PathToFiles);
            x.WriteStartElement("FolderData");
            x.WriteAttributeString("Folder", PathToFiles);
            DirectoryInfo[] subDirs = theFolder.GetDirectories();
            foreach(DirectoryInfo dir in subDirs)
            {
                WriteFolderDataRecursivelyToXML(dir.FullName, x);
            }
            FileInfo[] currentFilesInCurrentRoot = theFolder.GetFiles();
            // A folder with no files still closes its element here, so subfolders written above
            // stay correctly nested.
            if (currentFilesInCurrentRoot.Length == 0)
            {
                x.WriteEndElement();
                return;
            }
            foreach (var file in currentFilesInCurrentRoot)
            {
                // This is the file's version resource ProductVersion. It is null for files that
                // have none, and in that case the Version attribute is left out.
                string Version = FileVersionInfo.GetVersionInfo(file.FullName).ProductVersion;
                X509Certificate certificate = null;
                try
                {
                    // Loading fails for files that are not .NET assemblies and the exception is
                    // swallowed. As a result, SignedBy only appears when the file loads and its
                    // first module reports a signer certificate.
                    certificate = Assembly.LoadFrom(file.FullName).GetModules().First().GetSignerCertificate();
                }
                catch { }
                x.WriteStartElement("FileData");
                x.WriteAttributeString("Name", file.Name);
                // Size is the file length in bytes, in invariant digits.
                x.WriteAttributeString("Size", file.Length.ToString());
                if (Version != null)
                    x.WriteAttributeString("Version", Version);
                if (certificate != null)
                    x.WriteAttributeString("SignedBy", certificate.Subject);
                x.WriteEndElement();
            }
            x.WriteEndElement();
        }

        /// <summary>
        /// A null key writes nothing, which covers subkeys that do not exist. Each key becomes one
        /// RegistryKey element holding its full name, one RegistryValue per value, and then its
        /// subkeys nested recursively.
        /// </summary>
        private static void WriteKeyRecursivelyToXML(RegistryKey basekey, XmlTextWriter x)
        {
            if (basekey == null)
                return;
            x.WriteStartElement("RegistryKey");
            x.WriteAttributeString("Key", basekey.Name.ToString());
            string[] values = basekey.GetValueNames();
            foreach (var val in values)
            {
                
                x.WriteStartElement("RegistryValue");
                x.WriteAttributeString("Name", val);
                // ToString on array-typed values, such as REG_MULTI_SZ or REG_BINARY data, prints
                // the array's type name rather than its contents.
                x.WriteAttributeString("Value", basekey.GetValue(val).ToString());
                x.WriteEndElement();
            }
            string[] subkeys = basekey.GetSubKeyNames();
            foreach (var subkey in subkeys)
            {
                // Each subkey opened here is disposed once its tree has been written.
                WriteSubKeyToXML(basekey, subkey, x);
            }
            x.WriteEndElement();
        }

        /// <summary>
        /// OpenSubKey with one argument opens the key read-only and returns null when the key is
        /// absent. The using block accepts null, and WriteKeyRecursivelyToXML then writes nothing
        /// for it.
        /// </summary>
        private static void WriteSubKeyToXML(RegistryKey parent, string path, XmlTextWriter x)
        {
            using (RegistryKey key = parent.OpenSubKey(path))
                WriteKeyRecursivelyToXML(key, x);
        }

        /// <summary>
        /// Builds a RegistryData document from three fixed keys: one CurrentUser key in the 64-bit
        /// view, followed by two LocalMachine keys in the 32-bit view. Sections appear in call
        /// order, and keys that are missing simply contribute nothing.
        /// </summary>
        public static string AuditRegistryKey(string regPath)
        {
            try
            {
                using (var view = new MemoryStream())
                using (var writer = new XmlTextWriter(view, new UTF8Encoding(false)) { Formatting = Formatting.Indented })
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("RegistryData");
                    // On a 32-bit OS, asking for the Registry64 view returns the 32-bit view.
                    using (RegistryKey hive = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
                        WriteSubKeyToXML(hive, @"Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Compatibility Assistant\Persisted", writer);
                    using (RegistryKey leski = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    {
                        // The doubled braces in this interpolated verbatim string produce literal
                        // { and }, so the path ends in a braced GUID.
                        WriteSubKeyToXML(leski, $@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{{5E8CEF9E-8C14-4DEC-86E8-435E2A9194F2}}", writer);
                        WriteSubKeyToXML(leski, @"SOFTWARE\Phoenix360", writer);
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Close();
                    return Encoding.UTF8.GetString(view.ToArray());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                MessageBox.Show(ex.StackTrace);
            }

            return "";
        }
        /// <summary>
        /// Dumps the same keys as AuditRegistryKey plus three more, two reached through ClassesRoot
        /// and one under LocalMachine Classes, in the order written below. Each base key is
        /// disposed right after its subkeys are written.
        /// </summary>
        public static string AuditActiveCoreRegistry()
        {
            try
            {
                using (var view = new MemoryStream())
                using (var writer = new XmlTextWriter(view, new UTF8Encoding(false)) { Formatting = Formatting.Indented })
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("RegistryData");
                    using (RegistryKey hive = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64))
                        WriteSubKeyToXML(hive, @"P360.ABController.ABCOMServer", writer);
                    using (RegistryKey hive = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32))
                        WriteSubKeyToXML(hive, @"CLSID\{1898CAC2-D9D7-4318-9187-AA9CC2721A4C}", writer);
                    using (RegistryKey hive = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
                        WriteSubKeyToXML(hive, @"Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Compatibility Assistant\Persisted", writer);
                    using (RegistryKey hive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                        WriteSubKeyToXML(hive, @"SOFTWARE\Classes\P360.ABController.ABCOMServer", writer);
                    // On a 64-bit OS, the 32-bit view of SOFTWARE is redirected to its WOW6432Node
                    // counterpart.
                    using (RegistryKey leski = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    {
                        WriteSubKeyToXML(leski, @"SOFTWARE\Classes\CLSID\{1898CAC2-D9D7-4318-9187-AA9CC2721A4C}", writer);
                        WriteSubKeyToXML(leski, $@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{{5E8CEF9E-8C14-4DEC-86E8-435E2A9194F2}}", writer);
                        WriteSubKeyToXML(leski, @"SOFTWARE\Phoenix360", writer);
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Close();
                    return Encoding.UTF8.GetString(view.ToArray());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                MessageBox.Show(ex.StackTrace);
            }

            return "";
        }

        /// <summary>
        /// Checks every hive and view pair, which gives four pairs on a 64-bit OS and two on a
        /// 32-bit OS. Products are added in scan order with no de-duplication, so an entry visible
        /// through more than one view yields one Product per view.
        /// </summary>
        private static Audit AuditRegistry()
        {
            Audit a = new Audit();

            RegistryHive[] hives = { RegistryHive.CurrentUser, RegistryHive.LocalMachine };
            RegistryView[] registryViews = null;
            if (Environment.Is64BitOperatingSystem)
                registryViews = new RegistryView[] { RegistryView.Registry32, RegistryView.Registry64 };
            else
                registryViews = new RegistryView[] { RegistryView.Registry32};
            foreach (RegistryHive hive in hives)
            {
                foreach (RegistryView registryView in registryViews)
                {
                    RegistryKey rootKey = null;
                    RegistryKey baseKey = null;
                    try
                    {
                        // If opening the base key throws, that pair is skipped. A missing
                        // Uninstall key instead gives a null rootKey, which is caught by the null
                        // check further down.
                        baseKey = RegistryKey.OpenBaseKey(hive, registryView);
                        rootKey = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
                    }
                    catch (Exception)
                    {
                        baseKey?.Dispose();
                        continue;
                    }
                    // A using statement accepts null resources, so both keys are disposed whether
                    // or not they opened.
                    using (baseKey)
                    using (rootKey)
                    if (baseKey != null && rootKey != null)
                        foreach (string KeyName in rootKey.GetSubKeyNames())
                        {
                            try
                            {
                                // Display names are matched with Contains, which is
                                // case-sensitive. Because the branches are else-if, only the first
                                // matching name creates a Product for this subkey.
                                using (RegistryKey subKey = rootKey.OpenSubKey(KeyName))
                                {
                                    // If DisplayName does not exist, this is not an application, continue
                                    string name = subKey.GetValue("DisplayName")?.ToString();
                                    // This continue also skips the key-name checks below, so an
                                    // entry without DisplayName is never detected, even by its key
                                    // name.
                                    if (name == null)
                                        continue;
                                    if (name.Contains("Selsarex Utilities Premium"))
                                    {
                                        Product NP = new Product("Selsarex Utilities Premium");
                                        // A missing DisplayVersion passes null, which gives
                                        // version 0.0.0.0.
                                        NP.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        NP.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        NP.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                        a.DetectedProducts.Add(NP);
                                    }
                                    else if (name.Contains("SelsarexLifeLock"))
                                    {
                                        Product NLL = new Product("SelsarexLifeLock");
                                        NLL.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        NLL.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        NLL.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                        a.DetectedProducts.Add(NLL);
                                    }
                                    else if (name.Contains("System Checkup"))
                                    {
                                        Product SCU = new Product("SCU");
                                        SCU.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        SCU.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        SCU.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                        a.DetectedProducts.Add(SCU);
                                    }
                                }

                                // Calls that need an opened subkey
                                if (KeyName.Contains("5E8CEF9E-8C14-4DEC-86E8-435E2A9194F2"))
                                {
                                    Product ActiveCore = new Product("ActiveCore");
                                    using (RegistryKey subKey = rootKey.OpenSubKey(KeyName))
                                    {
                                        ActiveCore.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        ActiveCore.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        ActiveCore.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                    }
                                    a.DetectedProducts.Add(ActiveCore);
                                    continue;
                                }
                                if (KeyName.Contains("0E7CDD4F-06C5-4609-9D0A-E056AEA54096"))
                                {
                                    Product ActiveCore = new Product("ActiveCore5");
                                    using (RegistryKey subKey = rootKey.OpenSubKey(KeyName))
                                    {
                                        ActiveCore.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        ActiveCore.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        ActiveCore.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                    }
                                    a.DetectedProducts.Add(ActiveCore);
                                    continue;
                                }
                                if (KeyName.Contains("AE251E8F-2A54-49D8-84CC-914D86A0A207"))
                                {
                                    Product P360 = new Product("P360");
                                    using (RegistryKey subKey = rootKey.OpenSubKey(KeyName))
                                    {
                                        P360.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        P360.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        P360.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                    }
                                    a.DetectedProducts.Add(P360);
                                    continue;
                                }
                                if (KeyName.Contains("8F0CD7D1-42F3-4195-95CD-833578D45057"))
                                {
                                    Product MK = new Product("MK");
                                    using (RegistryKey subKey = rootKey.OpenSubKey(KeyName))
                                    {
                                        MK.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        MK.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        MK.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                    }
                                    a.DetectedProducts.Add(MK);
                                    continue;
                                }
                                if (KeyName.Contains("PrivacyGuardian"))
                                {
                                    Product PG = new Product("PG");
                                    using (RegistryKey subKey = rootKey.OpenSubKey(KeyName))
                                    {
                                        PG.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        PG.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        PG.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                    }
                                    a.DetectedProducts.Add(PG);
                                    continue;
                                }
                                if (KeyName.Contains("9C67F7FB-5E42-42CF-98FD-2D42514F127B"))
                                {
                                    Product SM = new Product("SM10.8");
                                    using (RegistryKey subKey = rootKey.OpenSubKey(KeyName))
                                    {
                                        SM.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        SM.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        SM.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                    }
                                    a.DetectedProducts.Add(SM);
                                    continue;
                                }
                                if (KeyName.Contains("55FD1D5A-7AEF-4DA3-8FAF-A71B2A52FFC7"))
                                {
                                    Product SM = new Product("SM12");
                                    using (RegistryKey subKey = rootKey.OpenSubKey(KeyName))
                                    {
                                        SM.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        SM.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        SM.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                    }
                                    a.DetectedProducts.Add(SM);
                                    continue;
                                }
                                if (KeyName.Contains("1E5E7177-5156-4541-B8D5-B0C7E9064329"))
                                {
                                    Product SM = new Product("SM15.5");
                                    using (RegistryKey subKey = rootKey.OpenSubKey(KeyName))
                                    {
                                        SM.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        SM.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        SM.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                    }
                                    a.DetectedProducts.Add(SM);
                                    continue;
                                }
                                if (KeyName.Contains("49DCB5CB-235B-4A14-BD8E-1E9FC1B0311C"))
                                {
                                    Product SM = new Product("SM16");
                                    using (RegistryKey subKey = rootKey.OpenSubKey(KeyName))
                                    {
                                        SM.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        SM.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        SM.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                    }
                                    a.DetectedProducts.Add(SM);
                                    continue;
                                }
                                if (KeyName.Contains("DD0DFA41-5139-45D0-986C-3C1A5C648CAA"))
                                {
                                    Product SM = new Product("SM16.5");
                                    using (RegistryKey subKey = rootKey.OpenSubKey(KeyName))
                                    {
                                        SM.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        SM.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        SM.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                    }
                                    a.DetectedProducts.Add(SM);
                                    continue;
                                }
                                if (KeyName.Contains("165302AF-6F27-4BA2-A34F-329D4BE595AA"))
                                {
                                    Product SM = new Product("SM17Beta");
                                    using (RegistryKey subKey = rootKey.OpenSubKey(KeyName))
                                    {
                                        SM.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        SM.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        SM.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                    }
                                    a.DetectedProducts.Add(SM);
                                    continue;
                                }
                                if (KeyName.Contains("BF979795-8FC8-4FB5-AC26-CC753CA140BE"))
                                {
                                    Product SM = new Product("SM17.0");
                                    using (RegistryKey subKey = rootKey.OpenSubKey(KeyName))
                                    {
                                        SM.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        SM.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        SM.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                    }
                                    a.DetectedProducts.Add(SM);
                                    continue;
                                }
                                if (KeyName.Contains("95129D61-FF52-4FA8-A403-3E31FC5D9696"))
                                {
                                    Product SM = new Product("SM17.1-19.0");
                                    using (RegistryKey subKey = rootKey.OpenSubKey(KeyName))
                                    {
                                        SM.Version = new ProductVersion(subKey.GetValue("DisplayVersion")?.ToString());
                                        SM.UninstallString = subKey.GetValue("UninstallString")?.ToString();
                                        SM.InstallLocation = subKey.GetValue("InstallLocation")?.ToString();
                                        // Only this branch reads InstallLanguage; every other
                                        // Product leaves it null.
                                        SM.InstallLanguage = subKey.GetValue("InstallLanguage")?.ToString();
                                    }
                                    a.DetectedProducts.Add(SM);
                                    continue;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure on one subkey shows two message boxes and the scan
                                // moves on to the next subkey.
                                MessageBox.Show(ex.Message);
                                MessageBox.Show(ex.StackTrace);
                            }
                        }
                }
            }
            // The list is empty when nothing matched or no Uninstall key could be opened.
            return a;
        }

        /// <summary>
        /// The public entry point for detection, which currently consists of the registry scan
        /// alone.
        /// </summary>
        public static Audit AuditSystem()
        {
            return AuditRegistry();
        }
    }
}
