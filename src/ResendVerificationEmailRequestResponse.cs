/*
 * Adds nothing to UserResponse, so loading runs UserResponse.Load unchanged.
 */
namespace BirdCage
{
	public class ResendVerificationEmailRequestResponse : UserResponse
	{
	}
}
