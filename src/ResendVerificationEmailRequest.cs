/*
 * Derives from BirdCageRequest without adding or overriding any member.
 */
namespace BirdCage
{
	public class ResendVerificationEmailRequest : BirdCageRequest
	{
	}
}
