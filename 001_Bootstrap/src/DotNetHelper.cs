/*
 * Checks whether .NET Framework 4.6.2 or later is present and, if it is not, installs it from an
 * embedded web installer. SupportsDotNet462 reads the Release value under the NDP v4 Full key and
 * sets both static flags when it succeeds. InstallDotNet462 writes the embedded bytes into a
 * folder under common application data, starts the installer elevated and hidden, and sets
 * DotNetInstalled when that process exits.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Security.Principal;

using Microsoft.Win32;
namespace Bootstrap
{
    public class DotNetHelper
    {
        public static bool SupportsDotNet462()
        {
            try
            {
                // The 32-bit view is tried first, then the default view; the first key whose
                // Release value is at least 394802 returns true.
                foreach ( RegistryKey baseKey in new RegistryKey[] {
                RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32),
                RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default)} )
                {
                    if ( baseKey != null )
                    {
                        using ( RegistryKey ndpKey = baseKey.OpenSubKey( @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\" ) )
                        {
                            // If Release is missing or not stored as an int, the cast throws, and
                            // the outer catch returns false without trying the second view.
                            if ( ndpKey != null && (int)ndpKey.GetValue( "Release" ) >= 394802 )
                            {
                                DotNetDetected = true;
                                DotNetInstalled = true;
                                return true;
                            }
                        }
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// DotNetInstalled is also set by the installer's Exited handler, which runs on a
        /// thread-pool thread.
        /// </summary>
        public static bool DotNetDetected;
        public static bool DotNetInstalled;

        /// <summary>
        /// Starts the installer without waiting for it, so callers can only learn it finished
        /// through DotNetInstalled. Every exception is swallowed, including the "DotNet
        /// Installation Error" thrown when the write fails.
        /// </summary>
        public static void InstallDotNet462()
        {
            string ProgramDataFolder = System.Environment.GetFolderPath( System.Environment.SpecialFolder.CommonApplicationData );
            ProgramDataFolder = System.IO.Path.Combine( ProgramDataFolder, "talnenia technologies" );

            string DotNetInstallerFilepath = System.IO.Path.Combine( ProgramDataFolder, "DotNet462-Web.exe" );

            try
            {
                byte[] DotNetInstallerBytes = Bootstrap.Properties.Resources.Dotnet462_Web;

                if ( !Directory.Exists( ProgramDataFolder ) )
                {
                    Directory.CreateDirectory( ProgramDataFolder );
                }
                // An older copy is deleted first, followed by a one-second pause. If the delete
                // fails, the bytes are written under a _TEMP file name instead.
                if ( File.Exists( DotNetInstallerFilepath ) )
                {
                    try
                    {
                        File.Delete( DotNetInstallerFilepath );
                        System.Threading.Thread.Sleep( 1000 );
                    }
                    catch
                    {
                        DotNetInstallerFilepath = Path.Combine( ProgramDataFolder, "DotNet462-Web_TEMP.exe" );
                    }
                }

                try
                {
                    using ( FileStream MyStream = new FileStream( DotNetInstallerFilepath, FileMode.Create, FileAccess.Write ) )
                    {
                        using ( BinaryWriter MyBinaryWriter = new BinaryWriter( MyStream ) )
                        {
                            MyBinaryWriter.Write( DotNetInstallerBytes );
                            MyBinaryWriter.Flush();
                            MyBinaryWriter.Close();
                        }
                        MyStream.Close();
                    }
                }
                catch
                {
                    throw new Exception( "DotNet Installation Error" );
                }

                ProcessStartInfo myProcStartInfo = new ProcessStartInfo( DotNetInstallerFilepath );
                myProcStartInfo.Arguments = "";
                myProcStartInfo.CreateNoWindow = true;
                myProcStartInfo.UseShellExecute = true;
                myProcStartInfo.RedirectStandardError = false;
                myProcStartInfo.RedirectStandardOutput = false;
                myProcStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // "runas" with UseShellExecute asks for elevation; if the user declines, Start
                // throws and the catch below swallows it.
                myProcStartInfo.Verb = "runas";
                Process myProcess = new System.Diagnostics.Process()
                {
                    StartInfo = myProcStartInfo,
                    EnableRaisingEvents = true
                };
                myProcess.Exited += ( sender, e ) =>
                {
                    DotNetInstalled = true;
                };
                myProcess.Start();
            }
            catch
            {
            }

            // This runs right after Start. If the running installer still holds the file, the
            // delete throws and the catch only changes the local path, so the file stays on disk.
            if ( File.Exists( DotNetInstallerFilepath ) )
            {
                try
                {
                    File.Delete( DotNetInstallerFilepath );
                    System.Threading.Thread.Sleep( 1000 );
                }
                catch
                {
                    DotNetInstallerFilepath = Path.Combine( ProgramDataFolder, "DotNet462-Web_TEMP.exe" );
                }
            }
        }
    }
}
