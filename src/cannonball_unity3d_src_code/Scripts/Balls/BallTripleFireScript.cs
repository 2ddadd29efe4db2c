/*
 * Turns a thrown ball into a fan of m_FireBallPrefab copies after m_fTime seconds. OnBallThrow
 * starts the countdown. Update then spawns and launches the copies along the current velocity
 * rotated about world up, stops them colliding with each other, and removes the original.
 */
using UnityEngine;

public class BallTripleFireScript : BallScript
{
	public float m_fTime = 0;
	public float m_fSpreadAngle = 15.0f;//in degrees
	public int m_BallCount = 3;
	public GameObject m_FireBallPrefab;


  //implementation
	private float m_fTimer = 0;
	private Vector3 m_UpDir = new Vector3(0.0f, 1.0f, 0.0f);

	protected void OnBallThrow(Vector3 Velocity)
	{
		base.OnBallThrow(Velocity);

		m_fTimer = m_fTime;
	}

	void Start()
	{
		AudioSource audioSource = GetComponent(typeof(AudioSource)) as AudioSource;

		if(audioSource)
		{
			audioSource.volume = SoundManScript.GetInstance().SfxVolume;
		}
	}

	void Update()
	{
		base.Update();

		if(m_bBallThrown == false)
			return;

		m_fTimer -= Time.deltaTime;

		if(m_fTimer < 0)
		{
 			if(m_FireBallPrefab)
			{
				GameObject[] NewBalls = new GameObject[m_BallCount];

				//generate m_BallCount new balls
				for(int i = 0; i < m_BallCount; i++)
				{

		            		NewBalls[i] = Instantiate(m_FireBallPrefab, transform.position, Quaternion.identity) as GameObject;
					NewBalls[i].rigidbody.isKinematic = false;

		            		Vector3 Velocity = gameObject.rigidbody.velocity;

					float angle = 0.0f;

					if(m_BallCount > 1)
					{
						// Angles spread evenly from -m_fSpreadAngle to +m_fSpreadAngle. With 15
						// degrees and 3 balls, i = 0, 1 and 2 give -15, 0 and 15.
						angle = (-m_fSpreadAngle + 2.0f*m_fSpreadAngle*i/(m_BallCount - 1));
					}

					Quaternion QuatDirection =
                    				Quaternion.AngleAxis( angle, m_UpDir );

					Velocity = QuatDirection * Velocity;

		            		NewBalls[i].SendMessage("OnBallThrow", Velocity);
						

				}
				//to avoid collisons of balls add
				//exceptions for them
				for(int i = 0; i < m_BallCount; i++)
				{
					for(int j = i + 1; j < m_BallCount; j++)
					{
						// Each pair is visited once, since j starts past i.
						Physics.IgnoreCollision(NewBalls[i].collider, NewBalls[j].collider);
					}
				}
			}
			// The original is destroyed even when no prefab is set.
			Destroy(gameObject);
		}

	}

}
