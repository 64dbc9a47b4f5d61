/*
 * Counts down whole seconds in a GUIText: Init shows the allotted time, StartTimer begins counting
 * from the current level time, and Stop freezes the display.
 */
using UnityEngine;
using System;

public class Timer : MonoBehaviour
{
    int    m_AllocatedTime;
    float    m_StartupTimer;
    
    bool    m_CanUpdate    = false;
    
    void Update()
    {
        if (m_CanUpdate == false)
        {
            return;
        }

        float currentTime    = Time.timeSinceLevelLoad;
        float delta            = currentTime - m_StartupTimer;
        // Elapsed time is truncated, e.g. 60 allotted and 12.7 seconds elapsed shows 48, never
        // below zero.
        int remainingTime    = (int) delta;
        int finalTime        = Mathf.Max(0, m_AllocatedTime - remainingTime);
        guiText.text        = finalTime.ToString();
    }
    
    public void StartTimer()
    {
        m_CanUpdate    = true;
        m_StartupTimer = Time.timeSinceLevelLoad;
    }
    
    public void Init(int a_AllocatedTime)
    {
        m_AllocatedTime        = a_AllocatedTime;
        guiText.text        = m_AllocatedTime.ToString();        
    }    
    
    public void    Stop()
    {
        m_CanUpdate    = false;
    }
    
    public int    GetRemainingTime()
    {
        // Reads back the displayed value, so it reflects the last Update.
        return Int32.Parse(guiText.text);
    }
}
