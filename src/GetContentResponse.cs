/*
 * Runs the base load, then reads the "contents" field into Contents; only the base result is
 * returned.
 */
using System.Collections.Generic;

namespace BirdCage
{
	public class GetContentResponse : BirdCageWebResponse
	{
		public List<Content> Contents;

		public override bool Load(object obj)
		{
			bool loaded = base.Load(obj);
			Contents = Read<List<Content>>("contents");
			return loaded;
		}
	}
}
