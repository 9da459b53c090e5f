/*
 * A plain data holder with two string properties, each backed by a private field and passed
 * through without validation or formatting, so callers fill both after using the parameterless
 * constructor.
 */
using talnenia.SmartUpdater;
using System.Runtime.CompilerServices;

namespace talnenia.SmartUpdater {
	public class UninstallDecrement {
		private string serialNumber;

		private string macAddress;

		public string SerialNumber {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return serialNumber;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				serialNumber = value;
			}
		}

		public string MACAddress {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return macAddress;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				macAddress = value;
			}
		}

		/// <summary>
		/// Leaves both values null until their setters are called.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UninstallDecrement() {
		}
	}
}
