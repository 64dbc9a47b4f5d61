/*
 * When the object starts, it takes the object returned by ggUtils.GetParent and sets
 * m_CanHaveTrack to false on that object's TerrainPiece; if either is missing, it logs an error
 * and changes nothing.
 */
using UnityEngine;

public class SwitchTarget : MonoBehaviour
{
    public enum SwitchType { Red, Yellow };
    public SwitchType m_SwitchType = SwitchType.Red;

    void Start()
    {
        GameObject terrain = ggUtils.GetParent(gameObject);
        if (terrain == null)
        {
            Debug.LogError("SwitchTarget with no parent.. something's wrong!");
            return;
        }

        TerrainPiece tp = terrain.GetComponent<TerrainPiece>();
        if (tp == null)
        {
            Debug.LogError("SwitchTarget with no TerrainPiece on parent.. something's wrong!");
            return;
        }

        // This runs once, in Start, and nothing here sets the flag back to true.
        tp.m_CanHaveTrack = false;
    }
}
