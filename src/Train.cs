/*
 * Train prefab data: its type, localized title and description, the resources granted on unlock,
 * and the coin purchase options. GetTypeAsString returns the enum name, for example "Diesel".
 */
using UnityEngine;
using System.Collections.Generic;

public class Train : MonoBehaviour
{
	public enum TrainType
	{
		Steam,
		Diesel,
		Electric
	}

	public TrainType m_TrainType = TrainType.Steam;
	public LocalizedString m_Title;
	public LocalizedString m_Description;
	public int m_ResourceGivenWhenUnlocked = 3;
	public List<Worker.ResourcePurchaseOption> m_ResourcePurchaseOption;

	//Public to string func for analytics only use!
	public string GetTypeAsString()
	{
		return m_TrainType.ToString();
	}
}
