/*
 * An empty subclass of BirdCageRequest that adds nothing.
 */
namespace BirdCage
{
	public class SetUserCurrencyRequest : BirdCageRequest
	{
	}
}
