/*
 * Holds one content string; GetContentResponse reads a list of these.
 */
namespace BirdCage
{
	public class Content
	{
		public string content;
	}
}
