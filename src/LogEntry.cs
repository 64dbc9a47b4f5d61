/*
 * A log record with no fields; GetLogResponse reads a list of these.
 */
namespace BirdCage
{
	public class LogEntry
	{
	}
}
