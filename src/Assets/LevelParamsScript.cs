/*
 * Exposes the m_StarsScore array through a static accessor that finds and caches the component on
 * the object tagged LevelParams.
 */
using UnityEngine;

public class LevelParamsScript : MonoBehaviour {
    public int[] m_StarsScore;
	
	private static LevelParamsScript m_Instance = null;
    public static LevelParamsScript Instance
    {
        get
        {
            // If no tagged object exists, this returns null and searches again on the next access.
            if (m_Instance == null)
            {
                GameObject go = GameObject.FindWithTag("LevelParams");
                if (go)
                {
                    m_Instance = go.GetComponent(typeof(LevelParamsScript)) as LevelParamsScript;
                }
            }
            return m_Instance;
        }

    }
}
