/*
 * Holds saved progress and its timestamp, both stored as strings.
 */
namespace BirdCage
{
	public class UserProgress
	{
		public string Progress;
		public string Timestamp;
	}
}
