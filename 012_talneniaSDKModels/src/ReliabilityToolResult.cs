/*
 * Builds typed lists of reliability events and stability index values from the result the base
 * class deserializes.
 */
namespace talnenia.SDKModels {
	public class ReliabilityToolResult : ToolResultModelBase {
		public ReliabilityItemList reliability_events;
		public StabilityIndexValueList stability_index_values;

		public ReliabilityToolResult(object RawResult) : base(RawResult) {
		}

		public override void Deserialize() {
			base.Deserialize();

			// 中身がない場合はDeserialize失敗とする.
			if (!(this.RawData is Newtonsoft.Json.Linq.JObject)) {
				// Without a result object both list fields stay null, so callers must check them before use.
				return;
			}

			this.reliability_events = new ReliabilityItemList(RawData.reliability_events);
			this.stability_index_values = new StabilityIndexValueList(RawData.stability_index_values);
		}
	}
}
