/*
 * Holds a user's id and game session token as public strings.
 */
namespace BirdCage
{
	public class UserData
	{
		public string UserID;
		public string UserGameSessionToken;
	}
}
