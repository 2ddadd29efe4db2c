/*
 * Picks a random prefab from m_BonusPrefabs, sends it to the parent's SetGiftBonusPrefab, then
 * destroys itself either way.
 */
using UnityEngine;

public class RandomBonusScript : MonoBehaviour
{
	public GameObject[] m_BonusPrefabs;

	void OnGenerateRandomBonus()
	{
		if(m_BonusPrefabs.Length > 0)
		{
			int bonusIndex = Random.Range(0, m_BonusPrefabs.Length);

			 transform.parent.gameObject.SendMessage("SetGiftBonusPrefab", m_BonusPrefabs[bonusIndex]);
		}

		Destroy(gameObject);
	}

}
