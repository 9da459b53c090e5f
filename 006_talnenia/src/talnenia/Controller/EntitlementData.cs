/*
 * Bundles the results of one entitlement exchange: a parsed response message, a product update
 * date kept as text, a raw profile byte array and a host URL. Each property stores and returns the
 * reference it was given, without validation or copying.
 */
using talnenia.EntitlementDefinitions.Entitlements;

namespace talnenia.Controller
{
	public class EntitlementData
	{
		private talnenia.EntitlementDefinitions.Entitlements.EntitlementResponseMessage entitlementResponse;

		private string productUpdateDate;

		private byte[] sdkProfile;

		private string hostUrl;

		public EntitlementResponseMessage EntitlementResponse
		{
			get
			{
				return this.entitlementResponse;
			}
			set
			{
				this.entitlementResponse = value;
			}
		}

		public string ProductUpdateDate
		{
			get
			{
				return this.productUpdateDate;
			}
			set
			{
				this.productUpdateDate = value;
			}
		}

		public byte[] SDKProfile
		{
			get
			{
				return this.sdkProfile;
			}
			set
			{
				this.sdkProfile = value;
			}
		}

		public string HostUrl
		{
			get
			{
				return this.hostUrl;
			}
			set
			{
				this.hostUrl = value;
			}
		}
	}
}
