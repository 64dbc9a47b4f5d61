/*
 * Runs the base load, fills News from the "news" field, and returns the base result.
 */
using System.Collections.Generic;

namespace BirdCage
{
	public class NewsFeedResponse : BirdCageWebResponse
	{
		public List<NewsItem> News;

		public override bool Load(object obj)
		{
			bool loaded = base.Load(obj);
			News = Read<List<NewsItem>>("news");
			return loaded;
		}
	}
}
