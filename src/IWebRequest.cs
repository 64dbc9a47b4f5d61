/// <summary>
/// A request supplies its parameters as one JNode object.
/// </summary>
public interface IWebRequest
{
	JNode GenerateParameters();
}
