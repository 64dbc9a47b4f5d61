/*
 * Holds a choice's kind, prefab and two textures, and hands out the locked texture instead of the
 * normal one once the choice has been locked.
 */
using UnityEngine;

public class SuggestedChoice : MonoBehaviour
{
    public enum eType
    {
        Specialist,
        Train
    }
    
    public eType    m_Type;
    public GameObject    m_Prefab;
    public Texture2D    m_Texture;
    public Texture2D    m_LockedTexture;
    
    bool        m_IsLocked;
    
    public Texture2D GetTexture()
    {
        if (m_IsLocked)
        {
            return m_LockedTexture;
        }
        else
        {
            return m_Texture;
        }
    }
    
    /// <summary>
    /// Locking is one-way; nothing here clears the flag again.
    /// </summary>
    public void SetIsLocked()
    {
        m_IsLocked    = true;
    }
    
    public bool GetIsLocked()
    {
        return m_IsLocked;
    }
    
    
}
