/*
 * Runs the base load, then fills Logs from the "logs" field, and returns the base result.
 */
using System.Collections.Generic;

namespace BirdCage
{
	public class GetLogResponse : BirdCageWebResponse
	{
		public List<LogEntry> Logs;

		public override bool Load(object obj)
		{
			bool loaded = base.Load(obj);
			Logs = Read<List<LogEntry>>("logs");
			return loaded;
		}
	}
}
