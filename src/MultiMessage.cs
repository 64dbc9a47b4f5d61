using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Completes once all of its child messages have completed; its result is SUCCESS or the first
/// non-success result found among them.
/// </summary>
public class MultiMessage : IWebMessage
{
	protected int m_recievedContexts;

	// MessageContexts will be accessible in a list so users can access returned objects.
	public List<IWebMessage> MessageContexts { get; protected set; }

	public MultiMessage()
	{
		MessageContexts = new List<IWebMessage>();
	}

	public MultiMessage(IEnumerable<IWebMessage> messages) : this()
	{
		foreach (var context in messages)
		{
			AddContext(context);
		}
	}

	~MultiMessage()
	{
		if (Result == WebResult.PENDING && MessageContexts.Count <= 0)
		{
			Result = WebResult.SUCCESS;
		}
	}

	// Messages can be added anytime, it is not necisarry to do this in the
	// constructor.
	public void AddContext(IWebMessage context)
	{
		MessageContexts.Add(context);

		// A child that is already complete counts as received at once; otherwise its completion is
		// counted when it responds.
		if (!context.IsComplete)
		{
			context.OnResponseRecieved += OnMessageRecieved;
		}
		else
		{
			// its already complete. Should never happen.
			OnMessageRecieved(context, null);
		}
	}

	// Called when each individual context comes back from the server.
	private void OnMessageRecieved(IWebMessage context, string error)
	{
		if (!IsComplete)
		{
			// safety as the current result of this context will replicate the context
			// that gets here last.
			// A null context is the check after Execute for children that were already complete.
			if (context != null)
			{
				++m_recievedContexts;
			}
			// Compares against the current list size, so a child added after the others have
			// completed is counted on top of the previous total; nothing completes before Execute.
			if (Result == WebResult.PENDING && m_recievedContexts >= MessageContexts.Count())
			{
				// once we get all the responses back we can Complete this message.
				WebResult hadError = WebResult.SUCCESS;
				// not going to look at all the other conditions hence
				// PENDING indicates an error.
				foreach (var messageContext in MessageContexts)
				{
					// Children are checked in the order they were added; the first child that did
					// not succeed decides the result.
					if (messageContext.Result != WebResult.SUCCESS)
					{
						// find the first one that isnt a success.
						// that is our error.
						hadError = messageContext.Result;
						break;
					}
				}

				// Complete this message.
				Complete(hadError, null);
			}
		}
	}

	protected override void DoExecute()
	{
		// An empty group completes immediately as SUCCESS, so a message with no dependencies would
		// not be held up.
		if (MessageContexts.Count > 0)
		{
			// there are some contexts to send
			foreach (var messageContext in MessageContexts)
			{
				messageContext.Execute();
			}
			OnMessageRecieved(null, null);
		}
		else
		{
			Debug.LogWarning("MessageContext executing with no contexts. Auto completing.");

			// there are no message contexts in here...
			Complete(WebResult.SUCCESS, null);
		}
	}

	public override int GetHashCode()
	{
		int hash = base.GetHashCode();
		hash = hash ^ GetHashCode(MessageContexts);

		return hash;
	}
}
