/*
 * The base load runs first, then "progress" fills Progress as one object.
 */
namespace BirdCage
{
	public class GetUserProgressResponse : BirdCageWebResponse
	{
		public UserProgress Progress;

		public override bool Load(object obj)
		{
			bool loaded = base.Load(obj);
			Progress = Read<UserProgress>("progress");
			return loaded;
		}
	}
}
