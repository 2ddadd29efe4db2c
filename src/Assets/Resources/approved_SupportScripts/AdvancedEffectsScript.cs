/*
 * Spawns each prefab in m_PSPrefabs at this object's position and rotation once its matching entry
 * in m_StartTimes has passed. It repeats this every m_CycleTime seconds for m_NumCycles cycles,
 * then destroys itself.
 */
using UnityEngine; 
  
public class AdvancedEffectsScript : MonoBehaviour 
{ 
    public GameObject[] m_PSPrefabs; 
    public float[] m_StartTimes; 
    public float m_CycleTime; 
 
    private float m_fTime; 
    private bool[] m_Started; 
    private int m_iCycle; 
 
    public int m_NumCycles = 1; 
 
    void Start () 
    { 
        m_fTime = 0.0f; 
        m_Started = new bool[m_PSPrefabs.Length]; 
 
        for(int i = 0; i < m_PSPrefabs.Length; i++)  
        { 
            m_Started[i] = false; 
        } 
 
        m_iCycle = 0; 
    } 
 
     
    void Update () 
    { 
        m_fTime += Time.deltaTime; 
         
        for(int i = 0; i < m_PSPrefabs.Length; i++) 
        { 
            // The test is strict, so a start time of 0 fires on the first frame with positive
            // deltaTime. A start time at or past m_CycleTime never fires, because the timer resets
            // first.
            if(!m_Started[i] && m_fTime > m_StartTimes[i]) 
            { 
                m_Started[i] = true; 
                GameObject.Instantiate(m_PSPrefabs[i], transform.position, transform.rotation); 
            } 
        } 
         
        if(m_fTime >= m_CycleTime) 
        { 
            m_fTime = 0.0f; 
            m_iCycle++; 
             
            // The check uses >=, so an m_NumCycles of 0 or 1 both end after the first cycle.
            if(m_iCycle >= m_NumCycles) 
            { 
                //Mark for delete 
                GameObject.Destroy(gameObject); 
            } 
            else 
            { 
                //Start next cycle 
                for(int i = 0; i < m_PSPrefabs.Length; i++)  
                { 
                    m_Started[i] = false; 
                } 
            } 
        } 
    } 
}
