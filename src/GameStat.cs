/*
 * A named counter; GetGameStatResponse reads a list of these.
 */
namespace BirdCage
{
	public class GameStat
	{
		public string statName;
		public int statCounter;
	}
}
