/*
 * A BirdCageRequest with nothing added.
 */
namespace BirdCage
{
	public class NewsFeedRequest : BirdCageRequest
	{
	}
}
