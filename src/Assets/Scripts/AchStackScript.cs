/*
 * Shows achievement banners one at a time. AddMsg shows a message at once when the slot is free
 * and queues it otherwise. A banner's ReportFinished call clears the slot and shows the next
 * queued item.
 */
using UnityEngine;
using System.Collections;

public class AchStackScript : MonoBehaviour 
{
	class Item
	{
		public AchieveManScript.EAchieve msg;
		public string text;
	}
	
	public GameObject[] MsgPrefabs;
	
	private GameObject m_Current;
	
	private Queue m_AchQueue = new Queue();

	public void AddMsg(AchieveManScript.EAchieve msg, string text)
	{
		Item item = new Item();
		item.msg = msg;
		item.text = text;
		if (!TryShow(item))
		{
			m_AchQueue.Enqueue(item);
		}
	}
	
	bool TryShow(Item item)
	{
		if (m_Current != null) return false;
		// The enum value is used directly as the index into MsgPrefabs.
		if ((int)item.msg >= MsgPrefabs.Length) 
		{
			print("error in Achivements MsgPrefsbs");
			return false;
		}
		
		// The text is set on the static before Instantiate, so the new banner's Start picks it up.
		AchScript.SetText(item.text);
		
		GameObject go = (GameObject)Instantiate(MsgPrefabs[(int)item.msg], this.transform.position, this.transform.rotation);
		go.transform.parent = this.transform;
		m_Current = go;
		return true;
	}
	
	public void ReportFinished(GameObject go)
	{
		if (go != m_Current) 
		{
			print ("wtf !?");
		}
		
		m_Current = null;
		if (m_AchQueue.Count == 0) return;
		
		Item item = m_AchQueue.Dequeue() as Item;
		TryShow(item);
	}
}
