/*
 * Wraps one array of name/value rows, stored without copying.
 */
namespace talnenia.Controller
{
	public class HomePageTable
	{
		private NameValueColumns[] data;

		public NameValueColumns[] Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}
	}
}
