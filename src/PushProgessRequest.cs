/*
 * A BirdCageRequest subclass that declares nothing and adds no members.
 */
namespace BirdCage
{
	public class PushProgessRequest : BirdCageRequest
	{
	}
}
