using UnityEngine;

public class BlockLogicMaterialScript : MonoBehaviour {

	public bool m_IgnoreDestroyPower = false;//for some special blocks true

	public int m_MaxHp = 100;
	public int[] m_HpStages = null; //Hp thersholds, on which material switch occur

	public float m_HitThershold = 10;//ball should hit block with power more than this to generate damage
	public float m_MassCoef = 1.0f;
	public float m_ScoreCoef = 1.0f;

	public float m_OtherHitInfluence = 0.0f; //how much little damage bomb do instead of ball,
                                                 //eg 1 means equal

}
