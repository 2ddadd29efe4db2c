/*
 * Keeps a fixed-size first-in, first-out queue of text messages and shows them one at a time. Each
 * message is shown by instantiating MessagePregab under this object and broadcasting OnText with
 * the text. OnMessageShown drops the front entry and shows the next one.
 */
using UnityEngine;

public class MessagesScript : MonoBehaviour 
{
	public GameObject MessagePregab;
	public int m_iMaxMessages;
		
	// Use this for initialization
	void Awake () {
		m_MsgQueue = new string[m_iMaxMessages];
		m_MsgCount  = 0;
	}
	
	public void EnqueueMessage(string Msg)
	{
		// Empty strings are ignored, and messages beyond m_iMaxMessages are dropped.
		if(Msg.Length <= 0)
		{
			return;
		}
	
		if(m_MsgCount < m_iMaxMessages)
		{
			m_MsgQueue[m_MsgCount] = Msg;
			++m_MsgCount;
			// Only the first message in an empty queue is shown here; later ones wait for
			// OnMessageShown.
			if(m_MsgCount == 1)
			{
				ShowTopMessage();	
			}
		}
	}
	
	public static GameObject GetGameObject()
	{
		return GameObject.FindGameObjectWithTag("GameLogic");
	}
	public static MessagesScript GetInstance()
	{
		GameObject mgo = MessagesScript.GetGameObject();
		if(!mgo)
		{
			return null;
		}

		return (MessagesScript)mgo.GetComponent(typeof(MessagesScript));
	}
	
	private void ShowTopMessage()
	{
		GameObject message = GameObject.Instantiate( MessagePregab, Vector3.zero, Quaternion.identity ) as GameObject;
		message.transform.parent = transform;
		
		message.BroadcastMessage("OnText", m_MsgQueue[0]);
	}
	
	public bool IsMessageQueueEmpty()
	{
		return m_MsgCount == 0;
	}
	
	private void OnMessageShown()
	{
		// Shifts entries left by one. For example, [a, b] becomes [b] with count 1, and b is shown
		// next.
		for(int i= 1; i < m_MsgCount; ++i)
		{
			m_MsgQueue[i-1] = m_MsgQueue[i];
		}
		
		--m_MsgCount;
		
		if(m_MsgCount != 0)
		{
			ShowTopMessage();	
		}
	}
	
	string[] m_MsgQueue;
	int m_MsgCount;
}
