/*
 * Holds the storefront link, polling delay and interval, and display method that the renewal
 * response nests under its ecomProcessing field, filled from JSON by Newtonsoft.Json.
 */
namespace Selsarex
{
	using System;

	using Newtonsoft.Json;

	/// <summary>
	/// Object associated with Renewal SERVICE API response
	/// </summary>
	public class EcomProcessing
	{
		[JsonProperty(PropertyName = "storefrontUrl")]
		public string storefrontUrl { get; set; }

		[JsonProperty(PropertyName = "pollDelay")]
		public int pollDelay { get; set; }

		[JsonProperty(PropertyName = "pollInterval")]
		public int pollInterval { get; set; }

		[JsonProperty(PropertyName = "websiteDisplayMethod")]
		public string websiteDisplayMethod { get; set; }
	}
}
