/*
 * A BirdCageRequest that declares no members of its own.
 */
namespace BirdCage
{
	public class PasswordResetRequest : BirdCageRequest
	{
	}
}
