/// <summary>
/// Fills the inherited purchase popup at Start from the train prefab's options and type name.
/// </summary>
public class PopupBuyTrains : ResourcePurchasePopup
{
	public Train m_TrainPrefab;

	void Start()
	{
		SetOptions(m_TrainPrefab.m_ResourcePurchaseOption, m_TrainPrefab.GetTypeAsString());
	}
}
