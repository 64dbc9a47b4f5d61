/*
 * A UserResponse that declares nothing further of its own.
 */
namespace BirdCage
{
	public class LogoutRequestResponse : UserResponse
	{
	}
}
