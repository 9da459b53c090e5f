/*
 * Maps the renewal service's JSON reply. It echoes the request's action, serial number, language
 * and locale, and nests an EcomProcessing object with storefront and polling data. Every property
 * has a public setter so Newtonsoft.Json can fill it.
 */
namespace Selsarex
{
	using System;

	using Newtonsoft.Json;

	/// <summary>
	/// Object associated with Renewal SERVICE API response
	/// </summary>
	public class SOLLATIARenevalResponseMessage
	{
		[JsonProperty(PropertyName = "ecomAction")]
		public string ecomAction { get; set; }

		[JsonProperty(PropertyName = "psn")]
		public string psn { get; set; }

		[JsonProperty(PropertyName = "language")]
		public string language { get; set; }

		[JsonProperty(PropertyName = "locale")]
		public string locale { get; set; }

		[JsonProperty(PropertyName = "ecomProcessing")]
		public EcomProcessing ecomProcessing { get; set; }
	}
}
