/*
 * A BirdCageRequest that adds no fields or behaviour.
 */
namespace BirdCage
{
	public class GetUserCurrencyRequest : BirdCageRequest
	{
	}
}
