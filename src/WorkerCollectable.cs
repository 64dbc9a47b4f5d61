/*
 * Collectable for a worker: on Start it either removes a neighbouring price label or writes the
 * coin cost on it, and Cleanup destroys the label and itself.
 */
using UnityEngine;

public class WorkerCollectable : Collectable 
{
	
	GameObject m_TextGO;
	public int m_CoinCost = 10;
	
	void Start () 
	{
		m_CoinCost = 0;

		m_TextGO = ggUtils.GetParent(gameObject).transform.FindChild("coin_4_collectable_worker").gameObject;
	
		if (m_CoinCost == 0)
		{
			Destroy(m_TextGO);
			m_TextGO = null;
		}
		else
		{
			TextMesh tm = m_TextGO.GetComponentInChildren<TextMesh>();
			tm.text = m_CoinCost.ToString();
		}
		
		
		
	}

	public void Cleanup()
	{
		if (m_TextGO != null)
			Destroy(m_TextGO);
			
		Destroy(gameObject);
	}

}
