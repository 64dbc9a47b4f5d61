/// <summary>
/// Fills the inherited purchase popup at Start from the worker prefab's options and type name.
/// </summary>
public class PopupHireWorkers : ResourcePurchasePopup
{
	public Worker m_WorkerPrefab;

	void Start()
	{
		SetOptions(m_WorkerPrefab.m_ResourcePurchaseOption, m_WorkerPrefab.GetTypeAsString());
	}
}
