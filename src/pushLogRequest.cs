/*
 * An empty BirdCageRequest subclass that declares no members.
 */
namespace BirdCage
{
	public class pushLogRequest : BirdCageRequest
	{
	}
}
