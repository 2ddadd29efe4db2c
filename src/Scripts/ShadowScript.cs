/*
 * Casts a ray straight down from the parent onto the table collider's bounding box each frame. The
 * shadow is shown only when the ray hits within m_fVisibleDist. TurnOff hides it until the next
 * update, while Disable also stops the updates.
 */
using UnityEngine;

public class ShadowScript : MonoBehaviour 
{
	public float m_ShadowDeltaY = 0.01f;
	public float m_fVisibleDist = 10.0f;
	
	// Use this for initialization
	void Start () 
	{
		GameObject go = GameObject.FindWithTag("Table");
		if(go && go.collider)
		{
			m_TableBound = go.collider.bounds;
		}
		
		gameObject.renderer.enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_bDisable) return;
		
		m_Ray.origin = transform.parent.position;
		m_Ray.direction = m_DownDir;
		float fDist;
		if(m_TableBound.IntersectRay(m_Ray, out fDist) && fDist < m_fVisibleDist)
		{
			gameObject.renderer.enabled = true;
			// For a parent at y 2 over a box top at 0.5, fDist is 1.5, so the shadow sits at 0.51,
			// just above the surface.
			transform.position = transform.parent.position + m_DownDir * (fDist - m_ShadowDeltaY);
			transform.rotation = Quaternion.identity;
		}
		else
		{
			gameObject.renderer.enabled = false;
		}
	}
	
	public void TurnOff()
	{
		gameObject.renderer.enabled = false;
	}
	
	public void Disable()
	{
		m_bDisable = true;
		gameObject.renderer.enabled = false;		
	}
	
	private Ray m_Ray = new Ray();
	private Vector3 m_DownDir = new Vector3(0, -1, 0);
	
	private LayerMask m_IgnoreLayer;
	private Bounds m_TableBound;
	private bool m_bDisable;
}
