using UnityEngine;

/**
 * Some times you need to pass a valid message up from a function that doesnt actually complete a network
 * call.
 * 
 * To combat this we have ImmediateCompleteMessageContext. All it does is force a result to be passed up.
 */
public class ImmediateCompleteMessageContext : IWebMessage
{
	/// <summary>
	/// The result reported on Execute; no network call is made.
	/// </summary>
	WebResult m_forceResult;

	public ImmediateCompleteMessageContext() : this(WebResult.SUCCESS){}

	public ImmediateCompleteMessageContext(WebResult forceResult)
	{
		m_forceResult = forceResult;
	}

	protected override void DoExecute()
	{
		// Completes from inside Execute, so listeners are notified before Execute returns.
		Complete(m_forceResult, null);	
	}

	public override int GetHashCode()
	{
		return base.GetHashCode() ^ m_forceResult.GetHashCode();
	}
}
