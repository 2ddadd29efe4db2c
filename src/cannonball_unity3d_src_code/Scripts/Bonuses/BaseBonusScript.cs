using UnityEngine;

public class BaseBonusScript : MonoBehaviour {

	public enum eBonusType{

		eBonus_NotBonus,
		eBonus_HeavyBall,
		eBonus_BigBall,
		eBonus_ClayBall,
		eBonus_AcidBall,
		eBonus_TrippleFireBall,
		eBonus_GlassBall,
		eBonus_Bomb,
		eBonus_DoubleSimpleBall,
		eBonus_TripleSimpleBall,
		eBonus_Score,
		eBonus_Strike,
		eBonus_Lucky,
		eBonus_SmallGrid,
		eBonus_BigGrid,
		eBonus_ScoreX2,
		eBonus_ExtraBall,
		eBonus_Explosion,
		eBonus_BlocksInRow,
		eBonus_BlocksOneShape,
		eBonus_BackObjectHit 

	};
	
	public eBonusType m_Type = eBonusType.eBonus_NotBonus;//bonus name

	public bool m_IgnoreGeneralBonusSound = false;//if true, bonus has a special sound, which it should implement by itself

}
