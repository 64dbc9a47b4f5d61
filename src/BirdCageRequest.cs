using System.Collections.Generic;

namespace BirdCage
{
	/// <summary>
	/// A backend request: its own values plus the game id and the current session, read when the
	/// parameters are generated, so a retry sends the current token.
	/// </summary>
	public class BirdCageRequest : GenericWebRequest
	{
		Dictionary<string, object> m_Values = new Dictionary<string, object>();

		public void Set(string key, object value)
		{
			m_Values[key] = value;
		}

		public override JNode GenerateParameters()
		{
			JNode parameters = base.GenerateParameters();
			parameters["gameID"] = BirdCageService.GameID;
			parameters["userID"] = BirdCageCredentials.UserID;
			parameters["token"] = BirdCageCredentials.Token;
			foreach (KeyValuePair<string, object> value in m_Values)
			{
				parameters[value.Key] = value.Value;
			}
			return parameters;
		}
	}
}
