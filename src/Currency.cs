/*
 * One currency entry: its value plus currency and game IDs.
 */
namespace BirdCage
{
	public class Currency
	{
		public int value;
		public string currencyID;
		public string gameID;
	}
}
