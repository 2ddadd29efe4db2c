using UnityEngine;

public class BlockVisualMaterialScript : MonoBehaviour {

	public Material[] m_HpMaterials; //materials, according to it's curr Hp, or switch effects;

	public GameObject m_ZeroHpEffect;//played when block is destroyed
	public GameObject m_SwitchHpStageEffect;//played when is damaged
}
