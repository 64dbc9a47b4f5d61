/*
 * Overrides nothing, so loading fills only the base response's fields.
 */
namespace BirdCage
{
	public class GetScoresResponse : BirdCageWebResponse
	{
	}
}
