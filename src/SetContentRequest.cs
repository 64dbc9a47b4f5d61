/*
 * A BirdCageRequest subclass with an empty body and no overrides.
 */
namespace BirdCage
{
	public class SetContentRequest : BirdCageRequest
	{
	}
}
