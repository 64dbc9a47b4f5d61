/*
 * Declares no members; its behaviour is entirely that of BirdCageRequest.
 */
namespace BirdCage
{
	public class SetGameStatRequest : BirdCageRequest
	{
	}
}
