/*
 * Only holds the yes and no button references and has no behaviour of its own.
 */
using UnityEngine;

public class PopupYesOrNo : MonoBehaviour
{
	public GUIDelegate m_YesDelegate;
	public GUIDelegate m_NoDelegate;
}
