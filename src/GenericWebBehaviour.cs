/*
 * Default request sends an empty JNode of parameters; default response's Load accepts any payload.
 */
using UnityEngine;

public class GenericWebRequest : IWebRequest
{
	public GenericWebRequest(){}

	public virtual JNode GenerateParameters()
	{
		return new JNode();
	}
}

public class GenericWebResponse : IWebResponse
{
	public GenericWebResponse(){}

	public virtual bool Load(object obj)
	{
		return true;
	}
}
