using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Creates the dispatches of the web messages and runs their coroutines; it lives on its own
/// GameObject, kept across scene loads.
/// </summary>
public class WebService : MonoBehaviour
{
	static WebService s_Instance;

	public static WebService Instance
	{
		get
		{
			if (!s_Instance)
			{
				GameObject go = new GameObject("WebService");
				DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<WebService>();
			}
			return s_Instance;
		}
	}

	public static MessageDispatch CreateMessageDispatch(string url, WebMethod method, JNode parameters, Dictionary<string, string> headers)
	{
		return new MessageDispatch(url, method, parameters, headers);
	}
}
