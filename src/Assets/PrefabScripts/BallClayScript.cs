/*
 * When a thrown clay ball collides, it detaches every child and gives each its own gravity-driven
 * rigidbody with an equal share of the ball's mass. It sends each child OnExplode and pushes it
 * outward along its Locator children, then destroys the ball.
 */
using UnityEngine;

public class BallClayScript : BallScript {

	public float m_ExplosionPower = 10.0f;
	
	void  OnCollisionEnter(Collision info)
	{
		if (!IsBallThrown())
			return ;
		
		base.OnCollisionEnter(info);

		
		// Computed before detaching, because childCount shrinks as children are unparented; e.g.
		// mass 4 with 8 children gives 0.5 each.
		float childMass = rigidbody.mass / ((float)transform.childCount);
		
		// Always taking child 0 works because setting parent to null removes it from this
		// transform's children.
		while (transform.childCount != 0)
		{			
			
			Transform child = transform.GetChild(0);
			child.parent = null;
			
			child.gameObject.AddComponent(typeof(Rigidbody));
			child.rigidbody.useGravity = true;
			child.rigidbody.isKinematic = false;
			
			child.SendMessage("OnExplode");
			child.rigidbody.mass = childMass;
			
			if (m_BlockHitSound)
			{
				AudioSource.PlayClipAtPoint (m_BlockHitSound , transform.position , SoundManScript.GetInstance().SfxVolume);
			}
			SphereCollider childCollider = child.collider as SphereCollider;
			if (childCollider)
			{
				
				for (int i = 0; i < child.childCount ; i++)
				{
					Transform childLocator = child.GetChild(i);
					if ( childLocator.CompareTag("Locator"))
					{
						// One impulse per Locator-tagged child, aimed from the ball centre through
						// the locator, so several locators add together.
						Vector3 direction = (childLocator.position - transform.position).normalized;
						child.rigidbody.AddForce(direction* m_ExplosionPower,ForceMode.Impulse);
						
					}
				}
				
			}
		}
		Destroy(gameObject);

		
		
	}
}
