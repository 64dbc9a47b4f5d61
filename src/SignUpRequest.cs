/*
 * A BirdCageRequest subclass whose body is empty, with nothing overridden.
 */
namespace BirdCage
{
	public class SignUpRequest : BirdCageRequest
	{
	}
}
