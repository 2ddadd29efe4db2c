/*
 * On Awake, awards m_Score through LevelScript, posts the localized m_BonusMsg to the message
 * stack, then destroys itself at once.
 */
using UnityEngine;

public class ScoreBonusScript : BaseBonusScript
{
	public int m_Score;
        public string m_BonusMsg;

	// Use this for initialization
	void Awake () {

    	LevelScript.Instance.GiveScore(m_Score, "score bonus");

    	LevelScript.Instance.MsgStackScript.AddMsg(
		eBonusType.eBonus_Score, 
	        AvalonSingletonMonoBehaviourAuto<AvalonLocalization>.instance.GetString(m_BonusMsg), 1);
	
		Destroy(gameObject);
	}

}
