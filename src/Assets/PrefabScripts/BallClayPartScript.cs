/*
 * Fragment of a clay ball that, once thrown or released by its parent's burst, counts down
 * m_fLiveTime. It then spawns its effect prefab, optionally pushes nearby rigidbodies, and
 * destroys itself.
 */
using UnityEngine;

public class BallClayPartScript : BallScript {

	public GameObject m_EffectPrefab= null;

	private float m_fTimer= 0;
	public float m_fLiveTime= 2.0f;

	public float m_ExplodePower = -1.0f;
	public float m_ExplodeRadius = 1.0f;

	protected void  OnDestroying()
	{
		
	}
	
	void  OnBallThrow(Vector3 Velocity)
	{
		base.OnBallThrow (Velocity);
		m_fTimer = m_fLiveTime;
	}

	/// <summary>
	/// Received through SendMessage when the parent clay ball breaks apart; marking the piece
	/// thrown starts the countdown in Update.
	/// </summary>
	void OnExplode()
	{
		m_bBallThrown = true;
		m_fTimer = m_fLiveTime ;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_bBallThrown )
		{
			// With the default 2 s life, the piece expires on the first frame after about 2 s of
			// frame time.
			if (m_fTimer < 0)
			{
				if (m_EffectPrefab)
				{
					Instantiate(m_EffectPrefab, transform.position, Quaternion.identity);
				}
				// The default power of -1 turns the push off; only positive values apply force.
				if (m_ExplodePower > 0)
				{
					Vector3 explosionPos = transform.position ;
					Collider [] colliders = Physics.OverlapSphere ( explosionPos , m_ExplodeRadius ) ;
					foreach ( Collider hit in colliders ) 
					{
						if ( !hit )
							continue ;
						
						if ( !hit.rigidbody )
							continue ;
						
						hit.rigidbody.AddExplosionForce ( m_ExplodePower , explosionPos , m_ExplodeRadius , 3.0f,ForceMode.Impulse) ;
					}				
				}
				Destroy(gameObject);
			}
			else
			{			
				m_fTimer -= Time.deltaTime;
			}
		}
	}
}
