using UnityEngine;
using System.Collections.Generic;

// this is the base part of the RestMessage, we need it 
// as a class to store the Request and Response contexts while allowing
// generic access.
public abstract class RestMessageBase<RequestType, ResponseType> : IWebMessage
	where RequestType : IWebRequest
	where ResponseType : IWebResponse
{
	public RestMessageBase(){}

	public RestMessageBase(RequestType request, ResponseType response)
	{
		Request = request;
		Response = response;
	}

	public RequestType Request { get; protected set; }

	public ResponseType Response { get; protected set; }
}

public class RestMessage<RequestType, ResponseType> : RestMessageBase<RequestType, ResponseType>
	where RequestType : IWebRequest
	where ResponseType : IWebResponse
{
	/// <summary>
	/// Dispatch for the request currently in flight; Complete releases it and sets it back to null.
	/// </summary>
	protected MessageDispatch m_dispatch;

	// request is what gets packaged up for the dispatch, response is to be used
	// to manage the return value.
	public RestMessage(RequestType request, ResponseType response, string URL, WebMethod method)
	: base(request, response)
	{
		Method                  = method;
		BaseURL = URL;
		Headers                 = new Dictionary<string, string>();
	}

	// Rest properties.
	public WebMethod Method { get; protected set; }

	public string BaseURL { get; protected set; }

	public Dictionary<string, string> Headers { get; protected set; }

	protected override void DoExecute()
	{
		// If a dispatch already exists, cancelling first completes and clears the previous attempt
		// before a new one starts.
		if (m_dispatch != null)
		{
			DoCancel();
		}

		// Parameters are generated again on every execute, so a retry sends the request's current
		// state.
		m_dispatch =
        WebService.CreateMessageDispatch(BaseURL, Method, Request.GenerateParameters(), Headers);
		m_dispatch.OnResponseRecieved += OnDispatchComplete;
		m_dispatch.Execute();
	}
	
	protected override void DoCancel()
	{
		base.DoCancel();
	}

	protected virtual void CancelDispatch()
	{
		if (m_dispatch != null)
		{
			m_dispatch.Cancel();
			m_dispatch.OnResponseRecieved -= OnDispatchComplete;
			m_dispatch = null;
		}
	}

	/// <summary>
	/// Status 419 is treated as an expired session: a new login is started, this message
	/// completes as RENEW and is sent again after the login.
	/// </summary>
	protected virtual void OnDispatchComplete(WWW stream, string error)
	{
		try
		{
			string status;
			if(stream.responseHeaders.TryGetValue("STATUS", out status) && status.Contains("419"))
			{
				BirdCageMessage<LoginRequest, LoginRequestResponse> req = BirdCageCredentials.ReAuthorise();
				req.OnResponseRecieved += (IWebMessage IMessage, string err) =>
					{
						if(req.Result == WebResult.SUCCESS)
						{
							// resend with a new dispatch, which carries the renewed token.
							DoExecute();
						}
						else
						{
							Debug.LogError("token expired and failed to renew");
						}
					};
				// This completes the message and releases the dispatch; the request is sent again
				// once the login succeeds.
				Complete(WebResult.RENEW, null);
				return;
			}

			if (error == null)
			{
				// Load gets called to extract the info from the web stream, each service will need
				// to implement Load.
				if (Load(stream, ref error))
				{
					Complete(WebResult.SUCCESS, null);
				}
				else
				{
					Complete(WebResult.FAILED, error);
				}
			}
			else
			{
				// the Dispatch layer found an error as the msg never came back
				Complete(WebResult.FAILED, error);
			}

		}
		catch (System.Exception e)
		{
			// Any exception completes the message as FAIL_SERVICE with the exception's message.
			Complete(WebResult.FAIL_SERVICE, e.Message);
		}
	}

	// This is called when the WebStream has a response.
	protected virtual bool Load(WWW stream, ref string error)
	{
		// A response that cannot load the stream is reported as FAILED with a fixed error text.
		if (!Response.Load(stream))
		{
			error = "Failed to load response";
			return false;
		}

		return true;
	}

	// override to make sure we cancel the dispatch.
	public override void Complete(WebResult result, string error)
	{
		// Listeners run before the dispatch is released, so they can still see it.
		base.Complete(result, error);
		CancelDispatch();
	}

	public override int GetHashCode()
	{
		int hash = base.GetHashCode();

		// Builds the parameters again on each call; the result depends on how the parameter object
		// computes its own hash.
		hash = hash ^ Request.GenerateParameters().GetHashCode();
		hash = hash ^ Method.GetHashCode();

		return hash;
	}
}
