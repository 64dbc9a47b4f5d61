/*
 * Upgrade that stores the WorkerTeam it acts on, for use by derived upgrades.
 */
using UnityEngine;

public class WorkerUpgrade : Upgrade
{
	protected WorkerTeam m_WorkerTeam;

	public void SetWorkerTeam(WorkerTeam wt)
	{
		m_WorkerTeam = wt;
	}
}
