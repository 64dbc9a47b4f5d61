/// <summary>
/// The two HTTP methods a web request can use: GET and POST.
/// </summary>
public enum WebMethod
{
	GET,
	POST
}
