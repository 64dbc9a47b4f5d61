/// <summary>
/// A response fills itself from a parsed object and returns a bool.
/// </summary>
public interface IWebResponse
{
	bool Load(object obj);
}
