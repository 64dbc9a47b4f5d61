/*
 * The login reply; BirdcageManager takes User.UserID and the session token from it.
 */
using BirdCage;

public class LoginRequestResponse : UserResponse
{
}
