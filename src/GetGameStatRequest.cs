/*
 * A BirdCageRequest with nothing added.
 */
namespace BirdCage
{
	public class GetGameStatRequest : BirdCageRequest
	{
	}
}
