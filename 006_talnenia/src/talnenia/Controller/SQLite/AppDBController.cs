/*
 * Keeps the app's entitlement data in a lazily built singleton backed by a JSON file in the app
 * data folder. On first access to Instance the file is loaded. If the file is missing or does not
 * parse, a copy is taken from the active core files folder and loaded instead. ReloadEntitlement
 * repeats the load, RecreateDB repeats the full rebuild, and SaveEntitlementData writes the
 * current object back. Read and parse failures are swallowed and can leave EntitlementData null.
 */
using ProtectionRuntime;
using System;
using System.IO;
using talnenia.Common;
using talnenia.EntitlementDefinitions;
using talnenia.EntitlementDefinitions.Entitlements;
using Newtonsoft.Json;

namespace talnenia.Controller.SQLite
{

    public abstract class DBController
	{
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual bool CopyDataFile(string fileName)
		{
			string text = Path.Combine(AppProperties.Instance.ActiveCoreFilesFolder, fileName);
			string text2 = Path.Combine(TalneniaFolderPaths.AppDataFolder, fileName);
			try
			{
				// File.Copy does not overwrite, so an existing destination makes this throw and
				// return false. The read-only flag inherited from the source is cleared on the
				// copy so the file can later be replaced or deleted.
				System.IO.File.Copy(text, text2);
				FileAttributes attributes = System.IO.File.GetAttributes(text2);
				if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					attributes &= ~FileAttributes.ReadOnly;
					System.IO.File.SetAttributes(text2, attributes);
				}

				return true;
			}
			catch
			{
			}
			return false;
		}

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected DBController()
		{
			RuntimeGuard.Initialize();
		}
	}

	public class AppDBController : DBController
	{
		public static AppDBController Instance
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Lazy<T> with its default thread safety runs CreateInstance once, even when
				// several threads ask at the same time.
				return global::talnenia.Controller.SQLite.AppDBController.lazyInstance.Value;
			}
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static AppDBController CreateInstance()
		{
			AppDBController appDBController = new AppDBController();
			// The constructor has already set an empty EntitlementData. That empty object is what
			// remains if the file is absent and the copy fails.
			appDBController.CreateEntitlementData();
			return appDBController;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ReloadEntitlement()
		{
			string text = Path.Combine(TalneniaFolderPaths.AppDataFolder, ControllerConstants.AppDatabaseName);
			// This replaces EntitlementData outright, so it becomes null when the file is missing
			// or does not parse.
			this.EntitlementData = AppDBController.GetEntitlementData(text);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CreateEntitlementData()
		{
			try
			{
				if (!Directory.Exists(TalneniaFolderPaths.AppDataFolder))
				{
					Directory.CreateDirectory(TalneniaFolderPaths.AppDataFolder);
				}
				string text = Path.Combine(TalneniaFolderPaths.AppDataFolder, ControllerConstants.AppDatabaseName);
				if (File.Exists(text))
				{
					this.EntitlementData = AppDBController.GetEntitlementData(text);
					if (this.EntitlementData == null)
					{
						// If the file survives this call, CopyDataFile below cannot overwrite it,
						// and EntitlementData stays null.
						CommonUtil.DeleteFile(text);
					}
				}
				if (!File.Exists(text) || this.EntitlementData == null)
				{
					if (this.CopyDataFile(ControllerConstants.AppDatabaseName))
					{
						this.EntitlementData = AppDBController.GetEntitlementData(text);
					}
				}
			}
			catch
			{
			}
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void RecreateDB()
		{
			string text = Path.Combine(TalneniaFolderPaths.AppDataFolder, ControllerConstants.AppDatabaseName);
			if (File.Exists(text))
			{
				CommonUtil.DeleteFile(text);
			}
			// Deleting first makes CreateEntitlementData take a fresh copy instead of reloading
			// the old file.
			this.CreateEntitlementData();
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static EntitlementResponseMessage GetEntitlementResponse(string entitlementStr)
		{
			// Returns null for empty input or for JSON that fails to parse, instead of throwing.
			if (string.IsNullOrEmpty(entitlementStr))
			{
				return null;
			}
            try
            {
				return JsonConvert.DeserializeObject<EntitlementResponseMessage>(entitlementStr);
			}
			catch
			{
			}
			return null;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static EntitlementData GetEntitlementData(string fileName)
		{
			string text = talnenia.Controller.Utils.ReadJSONFromFile(fileName);
			// A null from ReadJSONFromFile and any parse exception both give null, so callers can
			// treat null as meaning no usable data.
			if (text != null)
			{
				try
				{
					return JsonConvert.DeserializeObject<EntitlementData>(text);
				}
				catch
				{
				}
			}
			return null;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SaveEntitlementData(string fileName)
		{
			// Passes the current EntitlementData, which may be null, to SaveJSONToFile. The path
			// is up to the caller and need not be the database file the load methods read.
			talnenia.Controller.Utils.SaveJSONToFile(fileName, this.EntitlementData);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AppDBController()
		{
			RuntimeGuard.Initialize();
			this.EntitlementData = new EntitlementData();
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static AppDBController()
		{
			RuntimeGuard.Initialize();
			AppDBController.lazyInstance = new global::System.Lazy<AppDBController>(new global::System.Func<AppDBController>(AppDBController.CreateInstance));
		}

		private static readonly global::System.Lazy<AppDBController> lazyInstance;

		/// <summary>
		/// This field is public and is reassigned by the load methods, so code holding an older
		/// reference does not see reloads.
		/// </summary>
		public EntitlementData EntitlementData;
	}
}
