/*
 * Queues bonus and strike messages and shows them on at most two message objects. Bonus items wait
 * in items, merged by type, until their timer expires, then move to visualQueue with their stats
 * counted. Each Update frees inactive visuals, fills empty slot 0 from the queue, or lifts an idle
 * slot-0 message into slot 1.
 */
using System.Collections;
using UnityEngine;
public class MsgStackScript : MonoBehaviour
{
	class Item 
	{
		public BaseBonusScript.eBonusType msg;
		public int count;
		public float timer= 0;
		public string text;}

	ArrayList items=new ArrayList();
	ArrayList visualQueue=new ArrayList();

	public GameObject m_MsgPrefab= null;
	public GameObject m_StrikeMsgPrefab= null;

	MsgScript m_VisualItem0=null;
	MsgScript m_VisualItem1=null;

	public float m_WaitTime = 1.0f;

	/// <summary>
	/// Keeps one pending item per bonus type. A repeat with a higher count replaces the text and
	/// count and restarts the wait; a repeat with an equal or lower count is dropped. For example,
	/// a row combo of 3 then 5 within the wait shows only 5.
	/// </summary>
	public void  AddMsg(BaseBonusScript.eBonusType msg,string text,int count)
	{
		if (LevelScript.Instance.m_TutorialState)
			return;

		float waitTime = 0 ;
		if (msg == BaseBonusScript.eBonusType.eBonus_BlocksInRow ||
		    msg == BaseBonusScript.eBonusType.eBonus_BlocksOneShape)
						waitTime = m_WaitTime;

		for (int i = 0 ; i  <  items.Count ; i++)
		{
			Item item = items[i] as Item;
			if (item != null && item.msg == msg)
			{
				if (item.count < count)
				{
					item.timer = waitTime;
					item.count = count;
					item.text = text;
				}
				return;
			}
		}
		
		Item pushItem = new Item ();
		pushItem.msg = msg;
		pushItem.count = count;
		pushItem.text = text;
		pushItem.timer = waitTime;
		items.Add (pushItem);
	}

	/// <summary>
	/// Strikes bypass the pending list and merging and go straight to the visual queue.
	/// </summary>
	public void  AddStrikeMsg(string text)
	{
		if (LevelScript.Instance.m_TutorialState)
			return;

		Item pushItem = new Item ();
		pushItem.msg = BaseBonusScript.eBonusType.eBonus_Strike;
		pushItem.count = 1;
		pushItem.text = text;
		pushItem.timer = 0;

		AddToVisual (pushItem);
	}

	public void  Update()
	{
		// The index advances only when nothing is removed, because RemoveAt shifts the next item
		// into the current position.
		for (int current = 0; current  < items.Count;)
		{
			Item item = items[current] as Item;
			item.timer -= Time.deltaTime;
			if (item.timer <= 0)
			{
				AddToVisual (item);
				items.RemoveAt(current);
            }
			else
			{
				current++;
			}
		}

		if (visualQueue.Count == 0)
			return;
    	
		//проверка свысвобождения элементов визуализации
		if (m_VisualItem0 != null)
		{
			if (m_VisualItem0.IsInactive())
			{
				Destroy(m_VisualItem0.gameObject);
				m_VisualItem0 = null;
			}
		}

		if (m_VisualItem1 != null)
		{
			if (m_VisualItem1.IsInactive())
            {
				Destroy(m_VisualItem1.gameObject);
				m_VisualItem1 = null;
			}
		}
    	
		//добаление элементв в визуализацию
		if (visualQueue.Count != 0)
		{
			if (m_VisualItem0 == null)
			{
				GameObject newMsg = Instantiate (m_MsgPrefab) as GameObject ;
				newMsg.transform.parent = transform;
				newMsg.transform.localPosition = Vector3.zero;
				m_VisualItem0 = newMsg.GetComponent(typeof(MsgScript)) as MsgScript;
				Item item = visualQueue[0] as Item;
				m_VisualItem0.Show (item.text);
				visualQueue.RemoveAt (0);
			}
			else
			if (m_VisualItem0.IsIdle() && m_VisualItem1 == null)
			{
				m_VisualItem0.JumpUp();
				m_VisualItem1 = m_VisualItem0;
				m_VisualItem0 = null;
			}
		}
	}

	/// <summary>
	/// Stats are counted when a message becomes visible. Combos count only at 6 or more, so a
	/// 5-block row adds nothing.
	/// </summary>
	private void  AddToVisual(Item item)
	{
		ProfileManScript.Stats stats = LevelScript.Instance.Stats;
		switch(item.msg)
		{
		case BaseBonusScript.eBonusType.eBonus_Strike:
				stats.StrikeCount++;
				break;
		case BaseBonusScript.eBonusType.eBonus_BlocksInRow:
				if (item.count >= 6)
					stats.ComboRow6x++;
				break;
		case BaseBonusScript.eBonusType.eBonus_BlocksOneShape:
				if (item.count >= 6)
					stats.ComboSeq6x++;
			break;
		case BaseBonusScript.eBonusType.eBonus_Lucky:
				stats.LuckyStrikes ++;
			break;
		}
		visualQueue.Add (item);
	}
}
