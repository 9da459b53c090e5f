/*
 * Holds file names, Windows environment-variable tokens and ini keys for TUD handling as
 * constants. The remaining names and TUDsFolderPath are filled in at type initialization.
 */
using ProtectionRuntime;
using System.IO;

namespace talnenia.Controller.TUDs
{
	public class TUDConstants
	{
		public const string _TUDCACHFILE = "TDSSMX.dat";

		public static string _TUDINI;

		public static string _TUDCAB;

		public static string _TUDSIZip;

		public const string _TUDBAKCACHEFILE = "TDSSMX.dat.bak";

		public const string _TUDREQUESTFILE = "TDSREQSMX.dat";

		public const string _INFO_KEY = "INFO_KEY_PLACEHOLDER";

		public const string _NO_REPONSE_ERROR = "Invalid response from server";

		public const string _PROGRAMFILES_32 = "%programfiles(x86)%";

		public const string _COMMON_PROGRAMFILES_32 = "%commonprogramfiles(x86)%";

		public const string _PROGRAMFILES_64 = "%programfiles%";

		/// <summary>
		/// %programw6432% names the 64-bit Program Files folder even from a 32-bit process, where
		/// %programfiles% expands to the x86 folder. The common-files pair works the same way.
		/// </summary>
		public const string _PROGRAMFILES_64_CORRECTIVE = "%programw6432%";

		public const string _COMMON_PROGRAMFILES_64 = "%commonprogramfiles%";

		public const string _COMMON_PROGRAMFILES_64_CORRECTIVE = "%commonprogramw6432%";

		public static string TUDsFolderPath;

		/// <summary>The section of the TUDs ini file and its entries for the cabinet's URL, size and SHA-256.</summary>
		public const string talnenia_TUDs = nameof(talnenia_TUDs);

		public const string TUD_CabURL_Entry = nameof(TUD_CabURL_Entry);

		public const string TUD_CabFileSize_Entry = nameof(TUD_CabFileSize_Entry);

		public const string TUD_CabSha_Entry = nameof(TUD_CabSha_Entry);

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TUDConstants()
		{
			RuntimeGuard.Initialize();
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static TUDConstants()
		{
			RuntimeGuard.Initialize();
			// These assignments run on first use of a static field or constructor, not on use of a
			// const, which callers compile in. TUDsFolderPath takes SDKFolderPath as it stands at
			// that moment.
			_TUDINI = EncodedStrings.Get(9912);
			_TUDCAB = EncodedStrings.Get(9930);
			_TUDSIZip = EncodedStrings.Get(9948);
			TUDsFolderPath = global::System.IO.Path.Combine(talnenia.Common.TalneniaFolderPaths.SDKFolderPath, EncodedStrings.Get(1958));
		}
	}
}
