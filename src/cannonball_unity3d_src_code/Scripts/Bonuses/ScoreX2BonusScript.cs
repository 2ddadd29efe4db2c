/*
 * Acts once when created: it posts the localized double-score message, calls LevelScript.ScoreX2,
 * then destroys itself.
 */
using UnityEngine;

public class ScoreX2BonusScript : BaseBonusScript {

	public string m_BonusMsg;
	// Use this for initialization
	void Start () {

    	LevelScript.Instance.MsgStackScript.AddMsg(
		eBonusType.eBonus_ScoreX2, 
	        AvalonSingletonMonoBehaviourAuto<AvalonLocalization>.instance.GetString(m_BonusMsg), 1);

	    LevelScript.Instance.ScoreX2();

	    Destroy(gameObject);
	    
	}
	
}
