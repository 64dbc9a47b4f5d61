/*
 * After the base load, "gameStats" fills GameStats, and the return value is the base load's
 * result.
 */
using System.Collections.Generic;

namespace BirdCage
{
	public class GetGameStatResponse : BirdCageWebResponse
	{
		public List<GameStat> GameStats;

		public override bool Load(object obj)
		{
			bool loaded = base.Load(obj);
			GameStats = Read<List<GameStat>>("gameStats");
			return loaded;
		}
	}
}
