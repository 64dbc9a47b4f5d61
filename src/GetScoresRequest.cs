/*
 * A BirdCageRequest with nothing added.
 */
namespace BirdCage
{
	public class GetScoresRequest : BirdCageRequest
	{
	}
}
