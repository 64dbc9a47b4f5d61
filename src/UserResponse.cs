namespace BirdCage
{
	/// <summary>
	/// A reply that carries the user's session.
	/// </summary>
	public class UserResponse : BirdCageWebResponse
	{
		public UserData User;

		public override bool Load(object obj)
		{
			bool loaded = base.Load(obj);
			User = Read<UserData>("user");
			return loaded;
		}
	}
}
