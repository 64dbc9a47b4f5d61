/*
 * A UserResponse that adds no fields or behaviour.
 */
namespace BirdCage
{
	public class PasswordResetRequestResponse : UserResponse
	{
	}
}
