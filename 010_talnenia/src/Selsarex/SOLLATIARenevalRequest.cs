/*
 * Builds the JSON body for a renewal request. The constructor fixes action, language and locale to
 * constant codes and takes only the serial number, which is the only property that stays publicly
 * settable afterwards.
 */
namespace Selsarex
{
	using System;

	using Newtonsoft.Json;

	/// <summary>
	/// Object holding data associated with request of SOLLATIA reneval
	/// </summary>
	public class SOLLATIARenevalRequest
	{
		[JsonProperty(PropertyName = "ecomAction")]
		public string EcomAction { get; private set; }

		[JsonProperty(PropertyName = "psn")]
		public string PSN { get; set; }

		[JsonProperty(PropertyName = "language")]
		public string Language { get; private set; }

		[JsonProperty(PropertyName = "locale")]
		public string Locale { get; private set; }
		
		public SOLLATIARenevalRequest(string pSN)
		{
			this.EcomAction = "REN";
			this.Language = "EN_US";
			this.Locale = "NONE";
			this.PSN = pSN;
		}
	}
}
