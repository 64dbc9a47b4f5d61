/*
 * Power-up icon whose use hands off to GameLogic.UseWorkerPowerUp.
 */
using UnityEngine;

public class WorkerPowerUpIcon : PowerUpIcon 
{
	public override void Use()
	{
        m_GameLogic.UseWorkerPowerUp();
	}
}
