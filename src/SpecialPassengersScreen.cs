using UnityEngine;

public class SpecialPassengersScreen : MonoBehaviour
{
	public GUIDelegate m_BackButton;
}
