/*
 * On collision after being thrown, spawns the explosion prefab and plays the hit sound. It then
 * tells each block in the radius its squared distance and pushes every rigidbody in range with an
 * impulse, and destroys the ball. All of this happens only when an explosion prefab is assigned.
 */
using UnityEngine;

public class BallBombScript : BallScript {

	public GameObject m_ExplosionPrefab = null;
	public float m_BombAffectRadius = 10.0f;
	public float m_BombPower = 10.0f;


	void Start () 
	{
		AudioSource sfxSrc = GetComponent(typeof(AudioSource)) as AudioSource;
		if (sfxSrc) {
			sfxSrc.volume = SoundManScript.GetInstance().SfxVolume;
		}
	}

	/// <summary>
	/// Empty override: this ball affects blocks only through the explosion sweep in
	/// OnCollisionEnter.
	/// </summary>
	protected override void HitBlock (GameObject block)
	{

	}

	void  OnCollisionEnter(Collision info)
	{
		if (!IsBallThrown())
			return ;
		
		base.OnCollisionEnter(info);

		if (m_ExplosionPrefab)
		{
			Instantiate(m_ExplosionPrefab, transform.position, Quaternion.identity);
			if (m_BlockHitSound)
			{
				AudioSource.PlayClipAtPoint (m_BlockHitSound , transform.position , SoundManScript.GetInstance().SfxVolume);
			}
			Vector3 explosionPos = transform.position ;
			Collider [] colliders = Physics.OverlapSphere ( explosionPos , m_BombAffectRadius ) ;
			foreach ( Collider hit in colliders ) 
			{
				if ( !hit )
					continue ;
				
				if ( !hit.rigidbody )
					continue ;
				if (hit.transform && hit.gameObject)
				{
					// Squared distance, so a block 3 units from the centre is passed 9, not 3.
					float dist = (hit.transform.position - explosionPos).sqrMagnitude;

					BlockScript blockscript = hit.gameObject.GetComponent<BlockScript>();

					if (blockscript != null)
					{
						blockscript.OnExternalExplosion(dist);
					}
				}
				// The 3.0 upwards modifier makes the force act as if from below the centre,
				// lifting objects as well as scattering them.
				hit.rigidbody.AddExplosionForce ( m_BombPower , explosionPos , m_BombAffectRadius , 3.0f,ForceMode.Impulse) ;
			}
			Destroy(gameObject);
		}
	}
}
