/*
 * Offers, checks, installs and launches a browser whose helper programs are embedded as resources,
 * and reports each step of the offer to a remote event endpoint. Paths, the user ID, a per-process
 * session ID and the finished flag are static, so every instance shares them. CanInstallChrome,
 * InstallGoogleChrome and LaunchGoogleChrome each write their executables into a folder under
 * common application data, run them hidden, and then call DeletePluginHelperFilesIfPresent to
 * remove them. The post_ methods build a form body holding a JSON event, log it with the key
 * masked, send it and log the reply, swallowing any error.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Controls;
using System.Xml.Linq;

namespace GoogleChromeInstaller
{
	public class GoogleChromeInstallerControl : Control
	{
		/// <summary>
		/// Signature of the logging callback; AppendToLog hands each message text to it.
		/// </summary>
		public delegate void GoogleChromeInstallerControlLogEventHandler(string DisplayString);

		/// <summary>
		/// This is a public field rather than an event, so any caller may replace it or clear it.
		/// When it is null, AppendToLog skips logging.
		/// </summary>
		public GoogleChromeInstallerControlLogEventHandler RaiseLogEvent;
		private static string installerEXE = "googlecriteriachecker";
		private static string googleEXE = "chromeinstaller";
		private static string launcherEXE = "googlechromelauncher";
		/// <summary>
		/// Working folder for every helper file. The four paths below are built from it once, when
		/// the type is initialized.
		/// </summary>
		private static string TempFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "talnenia technologies");
		/// <summary>
		/// IEXE, GEXE and LEXE are reassigned to a "_TEMP.EXE" name when leftovers are found.
		/// Because they are static, the new name stays for the rest of the process and applies to
		/// every instance.
		/// </summary>
		private static string IEXE = Path.Combine(TempFolder, installerEXE + ".exe");
		private static string IDLL = Path.Combine(TempFolder, "gcapi_dll.dll");
		private static string GEXE = Path.Combine(TempFolder, googleEXE + ".exe");
		private static string LEXE = Path.Combine(TempFolder, launcherEXE + ".exe");
		/// <summary>
		/// Sent as api_key in every posted event. The log lines replace this text with asterisks
		/// before writing.
		/// </summary>
		private static string PlayaNextAPIKey = "YOUR_PLAYANEXT_API_KEY";
		private static string PlayaNextEventURL = "http://api.playanext.com/httpapi";
		/// <summary>
		/// {0} receives the ecommId passed to OfferChromeAvailable.
		/// </summary>
		private static string talneniaSvcEventURL = "http://svc.example/__svc/EntitlementService/api/xml?ecomm={0}";
		/// <summary>
		/// Set once in the static constructor and sent unquoted as session_id, so every event from
		/// one process carries the same session value.
		/// </summary>
		private static string sessionIdTimestamp = null;
		private static string UserID;

		/// <summary>
		/// False while an accepted offer or a started install is pending. It becomes true after a
		/// decline is posted, after an install event is posted without error, or when the
		/// entitlement reply lacks either expected element.
		/// </summary>
		public static bool finished = true;

		static GoogleChromeInstallerControl()
		{
			// Makes WPF look up this control's default style by its own type, so its template
			// comes from the theme resources.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(GoogleChromeInstallerControl), new System.Windows.FrameworkPropertyMetadata(typeof(GoogleChromeInstallerControl)));
			// Milliseconds elapsed since the Unix epoch, truncated by the long cast and stored as
			// a decimal string.
			sessionIdTimestamp = ((long)(DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
		}

		/// <summary>
		/// Stored statically, so an ID set through one instance is sent by events from all
		/// instances.
		/// </summary>
		public void set_UserID(string _uid)
		{
			UserID = _uid;
		}

		private void AppendToLog(string data)
		{
			if (RaiseLogEvent != null)
			{
				RaiseLogEvent(data);
			}
		}

		/// <summary>
		/// Asks the entitlement service whether the offer may be shown for ecommId; ip is not read.
		/// The result is true only when the XML root has children named ecomm_chrome_allowed and
		/// country_chrome_allowed whose text is exactly "True". Because the match is
		/// case-sensitive, "true" gives false. Any network or parse error also returns false.
		/// </summary>
		public bool OfferChromeAvailable(string ecommId, string ip = null)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format(talneniaSvcEventURL, ecommId));
				request.ContentType = "application/text";
				request.Method = "GET";
				AppendToLog(string.Format("Preparing Chrome API Call: {0}", request.Address.ToString()));
				using (var reader = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
				{
					var reply = reader.ReadToEnd();
					AppendToLog(string.Format("Chrome API Response: {0}", reply));
					var root = XDocument.Parse(reply).Root;
					// Children are keyed by local name, so namespaces are ignored. Two children
					// with the same name make ToDictionary throw, and the catch turns that into
					// false.
					var entries = root.Elements().Select(n => new { Name = n.Name.LocalName, Value = n.Value }).ToDictionary(n => n.Name, n => n.Value);
					if (entries.ContainsKey("ecomm_chrome_allowed") && entries.ContainsKey("country_chrome_allowed"))
					{
						return (entries["ecomm_chrome_allowed"].Equals("True") && entries["country_chrome_allowed"].Equals("True"));
					}
					else
					{
						// Only this branch changes the flag. A reply that has both elements but
						// not both "True" leaves it as it was.
						finished = true;
						return false;
					}
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Posts an offer_response event carrying the user's choice. The flag is set only after the
		/// reply has been read, so a failed post leaves it unchanged.
		/// </summary>
		public void post_OfferResponseEvent(bool accepted)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(PlayaNextEventURL);
				request.ContentType = "application/x-www-form-urlencoded";
				request.Method = "POST";
				using (var writer = new StreamWriter(request.GetRequestStream()))
				{
					// The body starts with '&' and puts a JSON array in the event field. Doubled
					// braces are string.Format escapes for literal braces, and user_country is
					// fixed text.
					string postData = string.Format("&api_key={0}&event=[{{\"event_type\":\"offer_response\",\"user_id\":\"{1}\",\"session_id\":{2},\"ip\":\"$remote\",\"event_properties\":{{\"user_country\":\"{3}\",\"user_response\":\"{4}\",\"offer_product\":\"Google Chrome\",\"distributor\":\"talnenia\",\"distributor_product\":\"System Mechanic\",}}}}]", PlayaNextAPIKey, UserID, sessionIdTimestamp, "United States", accepted ? "accepted" : "declined");
					// Logged before the body is written, using the masked copy of the key.
					AppendToLog(string.Format("Preparing Chrome API Call: {0}:{1}", request.Address.ToString(), postData.Replace(PlayaNextAPIKey, "****")));
					writer.Write(postData);
				}

				// GetResponse sends the request. The reply text is only logged; its content never
				// affects the result.
				using (var reader = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
				{
					var reply = reader.ReadToEnd();
					AppendToLog(string.Format("Chrome API Response: {0}", reply));
				}
				if (accepted)
				{
					finished = false;
				}
				if (!accepted)
				{
					finished = true;
				}
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Reports whether the install succeeded. finished becomes true only if the whole post
		/// completes without an exception.
		/// </summary>
		public void post_AppInstallEvent(bool installed)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(PlayaNextEventURL);
				request.ContentType = "application/x-www-form-urlencoded";
				request.Method = "POST";
				using (var writer = new StreamWriter(request.GetRequestStream()))
				{
					string postData = string.Format("&api_key={0}&event=[{{\"event_type\":\"app_install\",\"user_id\":\"{1}\",\"session_id\":{2},\"ip\":\"$remote\",\"event_properties\":{{\"success\":\"{3}\",\"offer_product\":\"Google Chrome\",\"distributor\":\"talnenia\",\"distributor_product\":\"System Mechanic\",\"user_country\":\"{4}\",}}}}]", PlayaNextAPIKey, UserID, sessionIdTimestamp, installed ? "true" : "false", "United States");
					AppendToLog(string.Format("Preparing Chrome API Call: {0}:{1}", request.Address.ToString(), postData.Replace(PlayaNextAPIKey, "****")));
					writer.Write(postData);
				}

				using (var reader = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
				{
					var reply = reader.ReadToEnd();
					AppendToLog(string.Format("Chrome API Response: {0}", reply));
				}
				finished = true;
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Same post pattern with event_type app_launch. Errors are swallowed and finished is not
		/// touched.
		/// </summary>
		public void post_AppLaunchEvent(bool launched)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(PlayaNextEventURL);
				request.ContentType = "application/x-www-form-urlencoded";
				request.Method = "POST";
				using (var writer = new StreamWriter(request.GetRequestStream()))
				{
					string postData = string.Format("&api_key={0}&event=[{{\"event_type\":\"app_launch\",\"user_id\":\"{1}\",\"session_id\":{2},\"ip\":\"$remote\",\"event_properties\":{{\"success\":\"{3}\",\"offer_product\":\"Google Chrome\",\"distributor\":\"talnenia\",\"distributor_product\":\"System Mechanic\",\"user_country\":\"{4}\",}}}}]", PlayaNextAPIKey, UserID, sessionIdTimestamp, launched ? "true" : "false", "United States");
					AppendToLog(string.Format("Preparing Chrome API Call: {0}:{1}", request.Address.ToString(), postData.Replace(PlayaNextAPIKey, "****")));
					writer.Write(postData);
				}

				using (var reader = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
				{
					var reply = reader.ReadToEnd();
					AppendToLog(string.Format("Chrome API Response: {0}", reply));
				}
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Sends a present_offer event with a fixed offer_set. It takes no arguments and changes no
		/// state.
		/// </summary>
		public void post_PresentOfferEvent()
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(PlayaNextEventURL);
				request.ContentType = "application/x-www-form-urlencoded";
				request.Method = "POST";
				using (var writer = new StreamWriter(request.GetRequestStream()))
				{
					string postData = string.Format("&api_key={0}&event=[{{\"event_type\":\"present_offer\",\"user_id\":\"{1}\",\"session_id\":{2},\"ip\":\"$remote\",\"event_properties\":{{\"user_country\":\"{3}\",\"offer_set\":\"talnenia_chrome_1\",\"offer_product\":\"Google Chrome\",\"distributor\":\"talnenia\",\"distributor_product\":\"System Mechanic\",}}}}]", PlayaNextAPIKey, UserID, sessionIdTimestamp, "United States");
					AppendToLog(string.Format("Preparing Chrome API Call: {0}:{1}", request.Address.ToString(), postData.Replace(PlayaNextAPIKey, "****")));
					writer.Write(postData);
				}

				using (var reader = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
				{
					var reply = reader.ReadToEnd();
					AppendToLog(string.Format("Chrome API Response: {0}", reply));
				}
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Sends a check_offer event naming the criteria checker as the method used. Like the other
		/// posts, it ignores the reply.
		/// </summary>
		public void post_CheckOfferEvent()
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(PlayaNextEventURL);
				request.ContentType = "application/x-www-form-urlencoded";
				request.Method = "POST";
				using (var writer = new StreamWriter(request.GetRequestStream()))
				{
					string postData = string.Format("&api_key={0}&event=[{{\"event_type\":\"check_offer\",\"user_id\":\"{1}\",\"session_id\":{2},\"ip\":\"$remote\",\"event_properties\":{{\"user_country\":\"{3}\",\"method_used\":\"Google Chrome Criteria Checker\",\"offer_product\":\"Google Chrome\",\"distributor\":\"talnenia\",\"distributor_product\":\"System Mechanic\",}}}}]", PlayaNextAPIKey, UserID, sessionIdTimestamp, "United States");
					AppendToLog(string.Format("Preparing Chrome API Call: {0}:{1}", request.Address.ToString(), postData.Replace(PlayaNextAPIKey, "****")));
					writer.Write(postData);
				}

				using (var reader = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
				{
					var reply = reader.ReadToEnd();
					AppendToLog(string.Format("Chrome API Response: {0}", reply));
				}
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Deletes the DLL and the three executables at their current paths, sleeping one second
		/// after each delete that does not throw. It returns true if the checker or the launcher
		/// file existed, whether or not its deletion succeeded. The DLL and the installer do not
		/// affect the result.
		/// </summary>
		private bool DeletePluginHelperFilesIfPresent()
		{
			AppendToLog(string.Format("Removing Chrome Plugin Helper Files"));
			bool removed = false;
			try
			{
				if (File.Exists(IDLL))
				{
					try
					{
						File.Delete(IDLL);
						Thread.Sleep(1000);
					}
					catch
					{
					}
				}
				if (File.Exists(GEXE))
				{
					try
					{
						File.Delete(GEXE);
						Thread.Sleep(1000);
					}
					catch
					{
					}
				}

				if (File.Exists(IEXE))
				{
					try
					{
						File.Delete(IEXE);
						Thread.Sleep(1000);
					}
					catch
					{
					}
					removed = true;
				}
				if (File.Exists(LEXE))
				{
					try
					{
						File.Delete(LEXE);
						Thread.Sleep(1000);
					}
					catch
					{
					}
					// This check is the last one, so every file has already been attempted before
					// the early return.
					return true;
				}
			}
			catch
			{
			}
			return removed;
		}

		/// <summary>
		/// Creates or overwrites fileName with fileData. Any IO error returns false instead of
		/// throwing.
		/// </summary>
		private bool writeDataToFile(byte[] fileData, string fileName)
		{
			try
			{
				using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
				{
					using (System.IO.BinaryWriter wtr = new System.IO.BinaryWriter(fs))
					{
						wtr.Write(fileData);
						wtr.Flush();
						wtr.Close();
					}
					fs.Close();
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Extracts the criteria checker and its DLL, runs the checker hidden, waits for it to
		/// exit, then removes the helper files. The result is true only for exit code 1; any
		/// exception leaves returnCode at 0 and gives false.
		/// </summary>
		public bool CanInstallChrome()
		{
			int returnCode = 0;
			try
			{
				byte[] googleCriteriaChecker = Properties.Resources.GoogleChromeCriteriaChecker;
				byte[] dllData = Properties.Resources.gcapi_dll;

				if (!Directory.Exists(TempFolder))
				{
					Directory.CreateDirectory(TempFolder);
				}

				// If a checker or launcher file was still present, the checker is written under
				// the _TEMP name instead.
				bool renameFile = DeletePluginHelperFilesIfPresent();
				if (renameFile)
				{
					IEXE = Path.Combine(TempFolder, installerEXE + "_TEMP.EXE");
				}

				// Because of short-circuiting, the DLL is not written when the executable write
				// fails.
				if (!writeDataToFile(googleCriteriaChecker, IEXE) || !writeDataToFile(dllData, IDLL))
				{
					throw new IOException(string.Format("Unable to write Chrome helper files to {0}", TempFolder));
				}

				System.Diagnostics.ProcessStartInfo Info = new System.Diagnostics.ProcessStartInfo(IEXE);
				Info.Arguments = "";
				Info.CreateNoWindow = true;
				Info.UseShellExecute = false;
				Info.RedirectStandardError = false;
				Info.RedirectStandardOutput = false;
				Info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
				Info.Verb = "runas";
				// Setup executable and parameters
				using (System.Diagnostics.Process proc = System.Diagnostics.Process.Start(Info))
				{
					proc.WaitForExit();

					returnCode = proc.ExitCode;
				}
				// The catch runs the same clean-up, so the files are removed on both success and
				// failure.
				DeletePluginHelperFilesIfPresent();
			}
			catch (Exception ex)
			{
				DeletePluginHelperFilesIfPresent();
			}
			return (returnCode == 1);
		}

		/// <summary>
		/// Starts the installer and returns without waiting. Everything after the install happens
		/// in the Exited handler, which runs on a separate thread once the process ends.
		/// </summary>
		public void InstallGoogleChrome()
		{
			AppendToLog(string.Format("Installing Google Chrome In The Background"));
			try
			{
				// Cleared first, so Finished() reports pending for the whole time the installer
				// runs.
				finished = false;
				byte[] endAppInstaller = Properties.Resources.PlayaNext_Chrome_signed;

				if (!Directory.Exists(TempFolder))
				{
					Directory.CreateDirectory(TempFolder);
				}
				// Same leftover check as in CanInstallChrome, but here the installer path is the
				// one renamed.
				bool renameFile = DeletePluginHelperFilesIfPresent();
				if (renameFile)
				{
					GEXE = Path.Combine(TempFolder, googleEXE + "_TEMP.EXE");
				}

				if (!writeDataToFile(endAppInstaller, GEXE))
				{
					throw new IOException(string.Format("Unable to write Chrome installer to {0}", TempFolder));
				}

				// Setup executable and parameters
				System.Diagnostics.ProcessStartInfo Info = new System.Diagnostics.ProcessStartInfo(GEXE);
				Info.Arguments = "/b:0 /r:PNA";
				Info.CreateNoWindow = true;
				Info.UseShellExecute = false;
				Info.RedirectStandardError = false;
				Info.RedirectStandardOutput = false;
				Info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
				Info.Verb = "runas";

				System.Diagnostics.Process proc = new System.Diagnostics.Process();
				proc.StartInfo = Info;
				// Needed for the Exited handler below to be raised at all.
				proc.EnableRaisingEvents = true;
				// Waits, runs the launcher, waits again, cleans up, reports a successful install
				// and disposes the process. The installer's exit code is never read.
				proc.Exited += (sender, args) =>
				{
					System.Threading.Thread.Sleep(1000);
					LaunchGoogleChrome();
					System.Threading.Thread.Sleep(2000);
					DeletePluginHelperFilesIfPresent();
					post_AppInstallEvent(true);
					((System.Diagnostics.Process)sender).Dispose();
				};

				// If Start throws, the catch reports a failed install. Exited never fires in that
				// case, so only one install event is sent.
				proc.Start();
			}
			catch (Exception ex)
			{
				post_AppInstallEvent(false);
				DeletePluginHelperFilesIfPresent();
			}
		}

		/// <summary>
		/// Lets callers poll the shared flag after InstallGoogleChrome to see when the install
		/// report has been posted.
		/// </summary>
		public bool Finished()
		{
			return finished;
		}

		/// <summary>
		/// Writes the launcher and the DLL, runs the launcher hidden, and reports a launch event.
		/// Any exception reports false instead, and both paths remove the helper files.
		/// </summary>
		public void LaunchGoogleChrome()
		{
			try
			{
				byte[] endAppLauncher = Properties.Resources.GoogleChromeLauncher;
				byte[] dllData = Properties.Resources.gcapi_dll;

				if (!Directory.Exists(TempFolder))
				{
					Directory.CreateDirectory(TempFolder);
				}
				bool renameFile = DeletePluginHelperFilesIfPresent();
				if (renameFile)
				{
					LEXE = Path.Combine(TempFolder, launcherEXE + "_TEMP.EXE");
				}

				if (!writeDataToFile(endAppLauncher, LEXE) || !writeDataToFile(dllData, IDLL))
				{
					throw new IOException(string.Format("Unable to write Chrome launcher files to {0}", TempFolder));
				}

				// Setup executable and parameters
				System.Diagnostics.ProcessStartInfo Info = new System.Diagnostics.ProcessStartInfo(LEXE);
				Info.Arguments = "/b:0 /r:PNA";
				Info.CreateNoWindow = true;
				Info.UseShellExecute = false;
				Info.RedirectStandardError = false;
				Info.RedirectStandardOutput = false;
				Info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
				Info.Verb = "runas";
				using (System.Diagnostics.Process proc = new System.Diagnostics.Process())
				{
					proc.StartInfo = Info;
					proc.Start();
					// Waits at most 10000 ms. A launcher still running after that is not stopped,
					// and success is reported anyway.
					proc.WaitForExit(10000);
				}
				post_AppLaunchEvent(true);
				DeletePluginHelperFilesIfPresent();
			}
			catch (Exception ex)
			{
				// Reached by write failures and by process start errors alike, so both are
				// reported as a failed launch.
				post_AppLaunchEvent(false);
				DeletePluginHelperFilesIfPresent();
			}
		}
	}
}
