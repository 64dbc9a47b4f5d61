/*
 * Toggles a bridge track piece between open and closed by playing or rewinding every child move
 * animation. After the toggle it tells the sibling TrackPiece to change its connectable state once
 * the longest animation has finished. Switch is called with a GameLogic, or runs once on its own
 * shortly after startup. It refuses when the TrackPiece is missing or connected, and starts
 * nothing while a train is on the piece.
 */
using UnityEngine;
using System.Collections;

public class SwitchableBridgeTrack : MonoBehaviour
{
    public ggEventListHolder    m_EventsToPlayWhenBridgeOpen;
    public ggEventListHolder    m_EventsToPlayWhenBridgeClose;
    
    public bool        m_SwitchAtStartup;
    
    
    void Start()
    {
        if (m_SwitchAtStartup)
        {
            StartCoroutine(AutoSwitch());
        }
    }

    IEnumerator AutoSwitch()
    {
        // The short wait gives other objects' Start calls time to run before GameLogic is looked
        // up.
        yield return new WaitForSeconds(0.25f);
        GameLogic gl = (GameLogic) FindObjectOfType(typeof(GameLogic));        
        Switch(gl, true);
    }
        
    public bool Switch(GameLogic gl, bool playSoundsEvents)
    {
        if (CanBeSwitched() == false)
        {
            return false;
        }
        
        GameObject trackGO            = gameObject;
        TrackPiece    switchableBridgeTrackPiece    = trackGO.GetComponent<TrackPiece>();
        if (switchableBridgeTrackPiece != null && switchableBridgeTrackPiece.CurrentlyUsedByTrain == false)
        {
            // The longest child animation sets the delay, e.g. durations 1.5 and 2.0 give 2.0
            // seconds.
            float maxDuration        = 0.0f;
            bool bridgeIsOpening    = true;
            
            // start an anim on the track piece
            ggMoveGameObject[] anims    = trackGO.GetComponentsInChildren<ggMoveGameObject>();
            foreach (ggMoveGameObject anim in anims)
            {
                maxDuration    = Mathf.Max(maxDuration, anim.Duration);
                // An animation that has moved off time zero counts as open and is rewound, which
                // marks the whole switch as closing.
                if (anim.CurrentAnimTime != 0.0f)
                {
                    anim.FNC_Rewind();
                    bridgeIsOpening    = false;
                }
                else
                {
                    anim.FNC_Play();
                }
            }
            
            
            switchableBridgeTrackPiece.ChangeCanBeConnectedStateIn(maxDuration, gl);
            
            if (playSoundsEvents)
            {
                if (bridgeIsOpening && m_EventsToPlayWhenBridgeOpen != null)
                {
                    m_EventsToPlayWhenBridgeOpen.Apply();
                }
                else if (bridgeIsOpening == false && m_EventsToPlayWhenBridgeClose != null)
                {
                    m_EventsToPlayWhenBridgeClose.Apply();
                }
            }
        }
        
        // True whenever switching was allowed, even if a train on the piece kept the animations
        // from starting.
        return true;
    }
    
    TrackPiece    GetTrackPiece()
    {
        return gameObject.GetComponent<TrackPiece>();
    }
    
    bool    CanBeSwitched()
    {
        TrackPiece    switchableBridgeTrackPiece    = GetTrackPiece();
        
        if (switchableBridgeTrackPiece == null)
        {
            Debug.LogError("SwitchableBridgeTrack with no TrackPiece on gameobject.. something's wrong!");
            return false;
        }
        
        return (switchableBridgeTrackPiece.IsConnected() == false);
    }   
}
