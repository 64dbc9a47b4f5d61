using BirdCage;

/// <summary>
/// A request to the game backend: a RestMessage to a path under BirdCageService.BirdCageURL.
/// </summary>
public class BirdCageMessage<RequestType, ResponseType> : RestMessage<RequestType, ResponseType>
	where RequestType : IWebRequest
	where ResponseType : IWebResponse
{
	public BirdCageMessage(RequestType request, ResponseType response, string path, WebMethod method)
	: base(request, response, BirdCageService.BirdCageURL + path, method)
	{
	}
}
