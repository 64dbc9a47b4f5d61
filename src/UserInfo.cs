/*
 * A plain pair of public strings, type and id, with no behaviour.
 */
namespace BirdCage
{
	public class UserInfo
	{
		public string type;
		public string id;
	}
}
