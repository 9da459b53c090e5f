/*
 * Resolves plugin assemblies that are stored as embedded byte-array resources and offers wrappers
 * that call into them. PluginResolveHandler is an assembly-resolve callback: it turns a requested
 * assembly name into a resource key by replacing dots with underscores, then loads the bytes from
 * the resource set, whose key list it caches on first use. Locale plugins are found by module name
 * among the assemblies already loaded, or loaded from resources, and are then created by
 * reflection so that their LocalizeString and InitializeReplacement methods can be called
 * late-bound. The other invoke_ methods call plugin types directly, derive a machine identifier,
 * read locale settings from the registry, and start task-scheduler work on separate STA threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using System.Windows;

namespace Bootstrap
{
	class BootstrapPlugin
	{
		public string PluginName { get; set; }
		public Type PluginType;
		public MemberInfo[] MemberInfo;
		public bool Loaded;

		public void Unload()
		{
		}

		public BootstrapPlugin( string pluginName )
		{
			this.PluginName = "Plugin_" + pluginName;
		}

	/// <summary>
	/// Filled once, on the first resolve that reaches it, and never refreshed; it holds every key
	/// of the resource set picked for the current UI culture.
	/// </summary>
	static private List<string> ResourceNameCache = null;
		public static Assembly PluginResolveHandler( Object source, ResolveEventArgs args )
		{
			// Requests for satellite resource assemblies return null without touching the resource
			// set.
			if (args.Name.Contains(".resources"))
			{
				return null;
			}
			try
			{
				if (ResourceNameCache == null)
				{
					ResourceNameCache = new List<string>();
					// tryParents lets the lookup fall back to a parent culture's set when the
					// current UI culture has none of its own; createIfNotExists loads the set if
					// it is not yet cached.
					foreach (System.Collections.DictionaryEntry myres in Properties.Resources.ResourceManager.GetResourceSet(System.Globalization.CultureInfo.CurrentUICulture, true, true))
					{
						ResourceNameCache.Add(myres.Key.ToString());
					}
				}
				string name = new AssemblyName(args.Name).Name.Replace(".", "_");
				// These three installer names all map to the single embedded "Installer" resource.
				if (name == "InstallerSMUD" || name == "InstallerSCU" || name == "InstallerSOLLATIA")
				{
					name = "Installer";
				}
				if (ResourceNameCache.Contains(name))
				{
					return  Assembly.Load((byte[])Properties.Resources.ResourceManager.GetObject(name));
				}
				else
				{
					// A name with no matching key throws so that the empty catch turns it into a
					// null return, the same outcome as any failure while loading.
					throw new Exception();
				}
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Takes the assembly whose manifest module is named basename + ".dll" among those loaded
		/// in the domain, or loads it from resources, and sets Loaded in either branch. It then
		/// stores the type "&lt;basename&gt;.&lt;controltype&gt;" in PluginType; controltype
		/// defaults to basename + "Control".
		/// </summary>
		private Module InitializePluginBasicTypeModule( string basename, string controltype = null )
		{
			var ass = AppDomain.CurrentDomain.GetAssemblies();
			Assembly info = null;
			if ( controltype == null )
			{
				controltype = basename + "Control";
			}
			foreach ( var a in ass )
			{
				if ( a.ManifestModule.ScopeName == basename + ".dll" )
				{
					info = a;
					this.Loaded = true;
				}
			}
			if ( !this.Loaded )
			{
				info = this.load_PluginFromPluginFiles( basename );
				this.Loaded = true;
			}

			Module mod = info.GetModule( basename + ".dll" );
			// The namespace uses underscores where the module file name has hyphens, so
			// "Locale_en-us" gives the type "Locale_en_us.LocaleControl".
			basename = basename.Replace( '-', '_' );
			this.PluginType = mod.GetType( basename + "." + controltype );

			return mod;
		}

		/// <summary>
		/// Failures to create the instance are shown in a message box and return null. Exceptions
		/// thrown while locating the module or listing the members are not caught here, and
		/// invoke_Locale_Initialize depends on that to fall back.
		/// </summary>
		private Object GetPluginInvocationInstance( string basename, string controltype = null )
		{
			this.InitializePluginBasicTypeModule( basename, controltype );
			// DeclaredOnly keeps only the members declared on the plugin type itself and leaves
			// out inherited ones.
			this.MemberInfo = this.PluginType.GetMembers( BindingFlags.Public
															   | BindingFlags.NonPublic
															   | BindingFlags.Static
															   | BindingFlags.Instance
															   | BindingFlags.DeclaredOnly );

			try
			{
				return Activator.CreateInstance( this.PluginType );
			}
			catch ( Exception ex )
			{
				MessageBox.Show( String.Format( "{0}: {1}", ex.Message, ex.StackTrace ) );
			}
			return null;
		}

		public string invoke_Cleanup_auditFilepathToXML(string PathToFiles)
		{
			return Cleanup.CleanupControl.AuditFilePathToXML(PathToFiles);
		}
		public void invoke_InstallTools_Initialize()
		{
			// The object is built and then discarded, so construction is its only effect.
			InstallerCommon.InstallTools t_Obj = new InstallerCommon.InstallTools();
		}
		/// <summary>
		/// Builds a machine identifier from the baseboard serial number and the physical addresses
		/// of the network interfaces that are up, and stores the derived Int64 on
		/// Command.Perception.UserID. Both sources are optional: a failed WMI query or a failed
		/// interface enumeration just leaves its part empty.
		/// </summary>
		public void invoke_Perceive_Initialize()
		{
			try
			{
				Perceive.Perception this_perception = new Perceive.Perception();
				Command.Perception = this_perception;

				string rawInfo = "";

				try
				{
					System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher( "SELECT * FROM Win32_baseboard" );
					// If there are several baseboards, only the last serial is kept, because each
					// assignment replaces the one before.
					foreach ( System.Management.ManagementObject baseboard in searcher.Get() )
					{
						rawInfo = (string)baseboard["SerialNumber"];
					}
				}
				catch
				{
				}

				try
				{
					foreach ( System.Net.NetworkInformation.NetworkInterface nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces() )
					{
						if ( nic.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up )
						{
							// PhysicalAddress.ToString gives hex digits with no separators, for
							// example 12 characters for an Ethernet adapter.
							rawInfo += nic.GetPhysicalAddress().ToString();
						}
					}
				}
				catch
				{
				}

				// If fewer than 24 characters were collected, for example one adapter and no
				// serial, a random non-negative number is appended, so the identifier then differs
				// from run to run.
				if (rawInfo.Length < 24)
				{
					Random rnd = new Random();
					byte[] b = new byte[8];
					rnd.NextBytes(b);
					Int64 inty = BitConverter.ToInt64(b, 0);
					rawInfo += Math.Abs(inty).ToString();
				}

				Perceive.Affinity aff = new Perceive.Affinity(false);

				// LongDetermine reduces the collected string to the Int64 that is stored as the
				// user ID.
				Int64 UserID = aff.LongDetermine(rawInfo);

				Command.Perception.UserID = UserID;
			}
			catch ( Exception error )
			{
				MessageBox.Show("Unknown Error Determining Unique Computer Serial ID, Please Report: " + error.StackTrace );
			}
		}

		/// <summary>
		/// Late-bound handle to a locale plugin. LocaleControl is the instance and PluginType is
		/// its type; methods are looked up by name on every call.
		/// </summary>
		public class Locale
		{
			public Object LocaleControl { get; set; }
			public Type PluginType { get; set; }
			public string Name { get; set; }
			public string RegistryCode { get; set; }

			public Locale()
			{
				this.LocaleControl = null;
				this.PluginType = null;
				this.Name = null;
				this.RegistryCode = null;
			}

			public string GetString( string label, params object[] arg )
			{
				// The format arguments are passed as a single object[] element. GetMethod throws
				// if the method name is overloaded.
				return (string)(this.PluginType.GetMethod( "LocalizeString" ).Invoke( this.LocaleControl, new object[] { label, arg } ));
			}

			public string AddReplacement( string key, string value )
			{
				return (string)(this.PluginType.GetMethod( "InitializeReplacement" ).Invoke( this.LocaleControl, new object[] { key, value } ));
			}
		}

		/// <summary>
		/// Chooses the UI language and the registry locale code, then loads the matching locale
		/// plugin, retrying with "en-us" if that fails. With no argument, the language comes from
		/// the InstallLanguage uninstall value or else the current culture. The registry code is
		/// read from two product keys, and the 32-bit-view key is read last, so its value wins.
		/// Example: culture "pt-BR" and no keys gives LanguageCode "pt-br" and RegistryCode
		/// "pt-BR".
		/// </summary>
		public Locale invoke_Locale_Initialize( string _language = null )
		{
			Locale this_locale = new Locale();

			if ( _language == null )
			{
				// Find the installer language
				try
				{
					string UninstallPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\{36896A40-D958-486B-8A43-31A41E129FE2}";
					// The key is opened for writing. A missing key gives null, which the
					// null-conditional chain passes through to LanguageCode. Any exception, such
					// as access being denied, skips the remaining keys through the empty catch.
					using ( Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.RegistryKey.OpenBaseKey( Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Default ).OpenSubKey( UninstallPath, true ) )
					{
						Command.LanguageCode = registryKey?.GetValue( "InstallLanguage" )?.ToString();
					}

					// Find the installed product language
					using ( Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.RegistryKey.OpenBaseKey( Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Default ).OpenSubKey( @"Software\Phoenix360", true ) )
					{
						if ( registryKey != null )
						{
							this_locale.RegistryCode = registryKey.GetValue( "Locale" )?.ToString();
						}
					}

					using ( Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.RegistryKey.OpenBaseKey( Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32 ).OpenSubKey( @"Software\Selsarex", true ) )
					{
						if ( registryKey != null )
						{
							this_locale.RegistryCode = registryKey.GetValue( "Locale" )?.ToString();
						}
					}
				}
				catch
				{
				}
			}
			else
			{
				Command.LanguageCode = _language;
			}

			// The culture name, such as "en-US", is lowercased below and becomes the plugin
			// suffix.
			if ( Command.LanguageCode == null )
			{
				Command.LanguageCode = System.Threading.Thread.CurrentThread.CurrentCulture.ToString();
			}
			Command.LanguageCode = Command.LanguageCode.ToLower();

			// A Traditional Chinese UI uses the zh-cn plugin, while a registry code of "zh" is
			// widened to "zh-TW".
			if ( Command.LanguageCode == "zh-tw" )
			{
				Command.LanguageCode = "zh-cn";
			}

			if ( this_locale.RegistryCode == "zh" )
			{
				this_locale.RegistryCode = "zh-TW";
			}

			try
			{
				// Any exception while locating or listing the plugin type triggers the retry with
				// en-us; an exception during that retry reaches the caller.
				this_locale.LocaleControl = this.GetPluginInvocationInstance( "Locale_" + Command.LanguageCode, "LocaleControl" );
			}
			catch
			{
				Command.LanguageCode = "en-us";
				this_locale.LocaleControl = this.GetPluginInvocationInstance( "Locale_" + Command.LanguageCode, "LocaleControl" );
			}

			// PluginType is the field set by the most recent GetPluginInvocationInstance call, so
			// this line has to come after it.
			this_locale.PluginType = PluginType;
			this_locale.Name = Command.LanguageCode;

			this_locale.AddReplacement( "ProductName", "Selsarex Utilities Premium" );

			if ( this_locale.RegistryCode == null )
			{
				switch ( Command.LanguageCode )
				{
					case "pt-br":
						this_locale.RegistryCode = "pt-BR";
						break;
					case "zh-cn":
						this_locale.RegistryCode = "zh-TW";
						break;
					default:
						// The default case takes the two-letter prefix, so "fr-fr" gives "fr";
						// Substring throws if LanguageCode is shorter than two characters.
						this_locale.RegistryCode = Command.LanguageCode.Substring( 0, 2 );
						break;
				}
			}

			return this_locale;
		}


		private Assembly load_PluginFromPluginFiles( string basename )
		{
			basename = basename.Replace( '-', '_' );
			return  Assembly.Load((byte[])Properties.Resources.ResourceManager.GetObject(basename));
		}

		public class Brand
		{
			public string ShortName { get; set; }
			public string EcommID { get; set; }
			public string ProductID { get; set; }

			public Brand()
			{
			}
		}

		public Brand invoke_Branding_Initialize()
		{
			Brand this_brand = new Brand();

			// Only the short name depends on debug mode; EcommID and ProductID come from
			// BrandingControl either way.
			if ( Command.DebugMode )
			{
				this_brand.ShortName = "DEFAULT";
			}
			else
			{
				this_brand.ShortName = Branding.BrandingControl.ShortName;
			}

			this_brand.EcommID = Branding.BrandingControl.ECommID;
			this_brand.ProductID = Branding.BrandingControl.ProductID;

			return this_brand;
		}

		/// <summary>
		/// Exceptions from creating the tasks are swallowed, so callers cannot tell whether it
		/// worked.
		/// </summary>
		public void invoke_Win32TaskScheduler_CreateSMUDTasks()
		{
			try
			{
				Win32TaskScheduler.Win32TaskSchedulerControl.CreateSMUDTasks();
			}
			catch ( Exception )
			{
			}
		}

		public void invoke_Win32TaskScheduler_DeleteSCUTasks()
		{
			try
			{
				// The call runs on a new STA thread, and this method returns without joining it;
				// the catch covers only creating and starting the thread.
				System.Threading.Thread thread = new System.Threading.Thread( () =>
				{
					Win32TaskScheduler.Win32TaskSchedulerControl.DeleteSCUTasks();
				} );
				thread.SetApartmentState( System.Threading.ApartmentState.STA );
				thread.Start();
			}
			catch ( Exception )
			{
			}
		}

		public void invoke_Win32TaskScheduler_DeleteSOLLATIATasks()
		{
			try
			{
				System.Threading.Thread thread = new System.Threading.Thread( () =>
				{
					Win32TaskScheduler.Win32TaskSchedulerControl.DeleteSOLLATIATasks();
				} );
				thread.SetApartmentState( System.Threading.ApartmentState.STA );
				thread.Start();
			}
			catch ( Exception )
			{
			}
		}

		public void invoke_Win32TaskScheduler_DeletePhoenix360Tasks()
		{
			try
			{
				System.Threading.Thread thread = new System.Threading.Thread( () =>
				{
					Win32TaskScheduler.Win32TaskSchedulerControl.DeletePhoenix360Tasks();
				} );
				thread.SetApartmentState( System.Threading.ApartmentState.STA );
				thread.Start();
			}
			catch ( Exception )
			{
			}
		}

		public class Audit
		{
			public string ProductName { get; set; }
			public string ProductVersion { get; set; }
			public Cleanup.ProductVersion RawVersion { get; set; }
			public string RegistryXML { get; set; }
			public string UninstallString { get; set; }
			public string InstallLocation { get; set; }
			public string InstallLanguage { get; set; }

			public Audit()
			{
			}
		}

		/// <summary>
		/// Returns the products found by a system audit. When shutDownProducts is true, each
		/// product whose name contains the given marker first has a fixed list of processes killed,
		/// then every process locking any of five files in its install location. Failures to kill
		/// those locking processes are ignored.
		/// </summary>
		public List<Cleanup.Product> invoke_Cleanup_auditSystem( bool shutDownProducts = false )
		{
			Cleanup.Audit myAudit = Cleanup.CleanupControl.AuditSystem();

			for ( int i = 0; i < myAudit.DetectedProducts.Count; i++ )
			{
				if ( shutDownProducts && myAudit.DetectedProducts[ i ].Name.Contains( "ActiveCore" ) )
				{
					InstallerCommon.ProcessManager.KillZAM();
					InstallerCommon.ProcessManager.localProcessKillByName( "PrivacyGuardianApplication" );
					InstallerCommon.ProcessManager.localProcessKillByName( "PrivacyGuardianFilter" );
					InstallerCommon.ProcessManager.localProcessKillByName( "Phoenix360" );
					InstallerCommon.ProcessManager.localProcessKillByName( "SystemMechanic" );

					string[] fileNames = { "ABController.dll", "ACCommon.dll", "ACController.dll", "ACResources.dll", "ActiveBridge.exe" };
					foreach ( string fileName in fileNames )
					{
						string filePath = System.IO.Path.Combine( myAudit.DetectedProducts[ i ].InstallLocation, fileName );
						var active_processes = new List<System.Diagnostics.Process>();
						foreach ( System.Diagnostics.Process process in InstallerCommon.ProcessManager.WhoIsLocking( filePath ) )
						{
							try
							{
								InstallerCommon.ProcessManager.localProcessKill( process );
							}
							catch
							{
							}
						}
					}
				}
			}

			return myAudit.DetectedProducts;
		}

		/// <summary>
		/// Reads the whole file with a single Read call into a buffer sized from the stream length;
		/// the file is opened with read sharing.
		/// </summary>
		static byte[] loadFile( string filename )
		{
			byte[] buffer;
			using ( System.IO.FileStream fs = System.IO.File.Open( filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read ) )
			{
				buffer = new byte[ (int)fs.Length ];
				fs.Read( buffer, 0, buffer.Length );
				fs.Close();
			}

			return buffer;
		}
	}
}
