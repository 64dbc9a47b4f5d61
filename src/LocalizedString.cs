/// <summary>
/// Holds one serializable text; Get returns it unchanged, empty by default.
/// </summary>
[System.Serializable]
public class LocalizedString
{
	public string m_Text = "";

	public string Get()
	{
		return m_Text;
	}
}
