using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Sends one request: GET puts the parameters in the query string, other methods send them as a
/// JSON body. Raises OnResponseRecieved with the WWW and its error unless cancelled first.
/// </summary>
public class MessageDispatch
{
	public delegate void DispatchCompleteHandler(WWW stream, string error);

	public event DispatchCompleteHandler OnResponseRecieved;

	string m_URL;
	WebMethod m_Method;
	JNode m_Parameters;
	Dictionary<string, string> m_Headers;
	bool m_Cancelled;

	public MessageDispatch(string url, WebMethod method, JNode parameters, Dictionary<string, string> headers)
	{
		m_URL = url;
		m_Method = method;
		m_Parameters = parameters;
		m_Headers = headers;
	}

	public void Execute()
	{
		m_Cancelled = false;
		WebService.Instance.StartCoroutine(Send());
	}

	public void Cancel()
	{
		m_Cancelled = true;
	}

	IEnumerator Send()
	{
		WWW stream;
		if (m_Method == WebMethod.GET)
		{
			stream = new WWW(m_URL + "?" + string.Join("&", m_Parameters.Values.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value == null ? "" : p.Value.ToString()))));
		}
		else
		{
			Dictionary<string, string> headers = new Dictionary<string, string>(m_Headers);
			headers["Content-Type"] = "application/json";
			stream = new WWW(m_URL, Encoding.UTF8.GetBytes(m_Parameters.ToString()), headers);
		}
		yield return stream;
		if (!m_Cancelled && OnResponseRecieved != null)
		{
			OnResponseRecieved(stream, stream.error);
		}
	}
}
