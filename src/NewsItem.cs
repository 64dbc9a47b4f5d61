/*
 * One news entry: title, body, description, release date and language, all kept as strings.
 */
namespace BirdCage
{
	public class NewsItem
	{
		public string title;
		public string body;
		public string description;
		public string releaseDate;
		public string language;
	}
}
