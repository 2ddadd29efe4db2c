/*
 * Every m_FreqUpdate frames, destroys this object once it has no children left.
 */
using UnityEngine;

public class AutoDestoyNullChildrenScript : MonoBehaviour {

	private int m_Count = 0;

	public int m_FreqUpdate = 10;
	
	void Update ()
	{
		m_Count++;

		if(m_Count % m_FreqUpdate == 0)
		{
			if(transform.childCount == 0)
			{
				Destroy(gameObject);
			}
		}
	}
}
