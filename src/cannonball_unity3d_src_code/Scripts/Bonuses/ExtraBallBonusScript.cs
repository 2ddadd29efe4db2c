/*
 * Acts once when created: it posts the localized extra-ball message, grants an extra ball through
 * LevelScript, then destroys itself.
 */
using UnityEngine;

public class ExtraBallBonusScript : BaseBonusScript {

        public string m_BonusMsg;

	void Start () {

    	    LevelScript.Instance.MsgStackScript.AddMsg(
		eBonusType.eBonus_ExtraBall, 
	        AvalonSingletonMonoBehaviourAuto<AvalonLocalization>.instance.GetString(m_BonusMsg), 1);

            LevelScript.Instance.GiveExtraBall();

	    Destroy(gameObject);
	}

}
