/*
 * The request type of a login message, with nothing added to BirdCageRequest.
 */
using BirdCage;

public class LoginRequest : BirdCageRequest
{
}
