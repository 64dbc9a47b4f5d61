using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for every request: tracks its result, runs only once, can wait on other messages before
/// running, and notifies listeners when it completes.
/// </summary>
public abstract class IWebMessage
{
	public delegate void ResponseRecievedHandler(IWebMessage IMessage, string error);

	public event ResponseRecievedHandler OnResponseRecieved;

	/// A delegate to make it easy to asynchronously notify other components that the 
	/// dependencies have completed and this message is now ready to execute.
	public delegate void DependenciesCompleteHandler(IWebMessage icontext);

	/// An event generated whenever all dependencies of this message have completed
	/// and the message is about to execute.
	public event DependenciesCompleteHandler OnDependenciesComplete;
	
	public IWebMessage()
	{
		Result              = WebResult.UNSENT;
		Dependencies    = new List<IWebMessage>();
	}
	
	/// <summary>
	/// The finalizer only reports messages that were dropped while pending or before being sent; it
	/// never completes them.
	/// </summary>
	~IWebMessage()
	{
		if (Result == WebResult.PENDING)
		{
			Debug.LogError("WebMessage being destroyed while pending");
		}
		else if (Result == WebResult.UNSENT)
		{
			Debug.LogError("WebMessage being destroyed without sending");
		}
	}

	// complete the request manualy.
	public virtual void Complete(WebResult result, string error)
	{
		// Result is set before listeners run, so handlers reading Result see the final value.
		Result = result;
		if (result != WebResult.SUCCESS)
		{
			// A failure always passes a non-null error to listeners; without a message, the name
			// of the result is used.
			error = error ?? result.ToString();
		}

		// alert anybody who's listening for responses
		if (OnResponseRecieved != null)
		{
			OnResponseRecieved(this, error);
		}

		// clear the delegates
		OnResponseRecieved = null;
		// Both events are cleared after they fire, so each listener is called at most once and a
		// later Complete notifies nobody.
		OnDependenciesComplete = null;
	}

	public bool IsComplete
	{
		get { return (Result != WebResult.PENDING && Result != WebResult.UNSENT); }
	}
	
	/// The response result of the request.
	public WebResult Result { get; protected set; }
	
	/**
	 *  DATA
	 */
	
	public object UserData { get; set; }
	
	/**
	 *  SERVICE REQUEST CONFIGURATION.
	 */
	protected List<IWebMessage>      Dependencies    { get; set; }
	
	/// <summary>
	/// Dependencies only count if they are added before Execute; any added afterwards are ignored.
	/// </summary>
	public void AddDependency(IWebMessage context)
	{
		Dependencies.Add(context);
	}
	
	/// Attempts to Execute this message.
	public void Execute()
	{
		// Only an UNSENT message runs, so calling Execute again while pending or after completion
		// does nothing.
		if (Result == WebResult.UNSENT)
		{
			Result = WebResult.PENDING;

			// The dependencies are wrapped in a MultiMessage and executed through it; this message
			// continues only if every one of them succeeds.
			if (Dependencies.Count > 0)
			{
				// we need to make sure we wait for all the dependencies to return from the server before continuing
				// to achieve this we firstly create a MultiMessage object with the same dependencies.
				MultiMessage dependCheck = new MultiMessage(Dependencies);

				// is an error occurs we abort the whole Execute and Complete the context as a Failure, this stops any crazy server spam.
				dependCheck.OnResponseRecieved += OnDependResponse;
				dependCheck.Execute();
			}
			else
			{
				// if there are no dependencies we can just Execute immediatly.
				PostDependencyExecute();
			}
		}
	}

	/// <summary>
	/// The error passed on is the one from the MultiMessage, which is null unless the dependency
	/// supplied one.
	/// </summary>
	void OnDependResponse(IWebMessage context, string error)
	{
		if (context.Result == WebResult.SUCCESS)
		{
			// we have all our dependecies we can continue with the Execute.
			PostDependencyExecute();
		}
		else
		{
			// a dependancy returned with an error so we dont continue and return with an error.
			Complete(WebResult.FAIL_DEPENDENCIES_NOT_MET, error);
		}
	}

	// Now we have all the reponses from our dependency message we can Execute our actual message
	void PostDependencyExecute()
	{
		// If the message was cancelled while its dependencies were running, it has already
		// completed, so it must not execute.
		if (!IsComplete)
		{
			if( OnDependenciesComplete != null )
			{
				OnDependenciesComplete( this );
			}

			// dispatch to subclasses.
			DoExecute();
		}
	}
	
	/// Cancel this message.
	public void Cancel()
	{
		DoCancel();
	}
	
	/// Execute the request.
	protected abstract void DoExecute();
	
	/// Cancel any in progress request.
	protected virtual void DoCancel()
	{
		// Cancelling completes the message as CANCELLED, which notifies its listeners.
		Complete(WebResult.CANCELLED, null);
	}
	
	/**
	 *  MISC.
	 */
	
	
	public override string ToString()
	{
		return string.Format("Result: {0}", Result.ToString());
	}
	
	// default equality about type.
	public override bool Equals(object obj)
	{
		// Two messages count as equal when their hashes match, so distinct messages whose hashes
		// collide will also compare equal.
		if (obj == null)
		{
			return false;
		}

		return GetHashCode() == obj.GetHashCode();
	}

	public override int GetHashCode()
	{
		// Result is part of the hash, so a message's hash and equality change as it moves from
		// UNSENT to PENDING to a final state.
		int hash = Result.GetHashCode();

		foreach(var context in Dependencies)
		{
			// XOR ignores order, and two identical dependencies cancel each other out.
			hash = hash ^ context.GetHashCode();
		}

		return hash;
	}

	/// <summary>
	/// Hash over any group of messages; returns 0 for null or empty input.
	/// </summary>
	public int GetHashCode(IEnumerable<IWebMessage> contexts)
	{
		int hash = 0;

		if (contexts != null)
		{
			foreach(var context in contexts)
			{
				hash = hash ^ context.GetHashCode();
			}
		}

		return hash;
	}
}
