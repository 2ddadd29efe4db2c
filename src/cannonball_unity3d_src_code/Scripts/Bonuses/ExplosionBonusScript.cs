using UnityEngine;

public class ExplosionBonusScript : BaseBonusScript {

	public float m_AffectRadius = 10;
	public float m_Power = 10;
        public string m_BonusMsg;
	
	public GameObject m_EffectPrefab;//explosion visual effect

	// Use this for initialization
	void Start () {

	    LevelScript.Instance.MsgStackScript.AddMsg(
		eBonusType.eBonus_Explosion, 
	        AvalonSingletonMonoBehaviourAuto<AvalonLocalization>.instance.GetString(m_BonusMsg), 1);

	    //detect all objects within explosion spehere and pass
	    //explosion effect

		Vector3 myPosition = transform.position;

		Collider[] colliders = Physics.OverlapSphere(myPosition, m_AffectRadius);

		foreach (Collider affectedObject in colliders)
		{

			if (affectedObject)
			{

		        if (affectedObject.rigidbody)
				{
					affectedObject.rigidbody.AddExplosionForce(m_Power, myPosition, m_AffectRadius, 3.0f, ForceMode.Impulse);
				}
			}
		}

		//spawn effect
		if(m_EffectPrefab)
		{
			GameObject.Instantiate(m_EffectPrefab, myPosition, Quaternion.identity);
		}

		//destroy
		Destroy(gameObject);

	}
	
}
