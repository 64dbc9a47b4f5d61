/*
 * An empty BirdCageRequest subclass with no fields, methods or overrides.
 */
namespace BirdCage
{
	public class PushScoreRequest : BirdCageRequest
	{
	}
}
