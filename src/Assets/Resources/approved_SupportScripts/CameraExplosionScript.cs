/*
 * Shakes the main camera around LevelScript's stored origin. A 2D offset chases a random point on
 * a circle whose radius shrinks linearly from m_MaxRadius to 0 over m_ExplosionTime. When time
 * runs out, the camera is put back at the origin and this object is destroyed.
 */
using UnityEngine;

public class CameraExplosionScript : MonoBehaviour 
{
	enum State
	{
		NotStarted,
		Working,
		Completed
	}

	public float m_MaxRadius;
	public float m_ExplosionTime;
	public float m_Speed;
	
	State m_State;
	
	float m_fTime;
	
	float m_fAngle;
	float m_fRadius;
	
	Vector3 m_Tmp = new Vector3();
	Vector2 m_Pos = new Vector2();
	Vector2 m_Target = new Vector2();
	Vector2 m_Dir = new Vector2();
	
	Vector3 m_CameraOriginPos;
	
	Camera m_Camera;

	// Use this for initialization
	void Start () 
	{
		m_fRadius = m_MaxRadius;

		m_Camera = Camera.main;

		m_CameraOriginPos = LevelScript.Instance.CameraOriginPos;
	
		m_fTime = 0.0f;
	
		NextRandom();
	}
	
	void NextRandom()
	{
		// Converts a random angle in degrees to radians, so 180 becomes PI.
		m_fAngle = Random.Range(0.0f, 360.0f) / 180.0f* Mathf.PI;
	}
	
	void Update ()
	{
		m_Target.x = m_fRadius * Mathf.Cos(m_fAngle);
		m_Target.y = m_fRadius * Mathf.Sin(m_fAngle);
		
		m_Dir = (m_Target - m_Pos).normalized;
		m_Pos += m_Dir * m_Speed * Time.deltaTime;
		
		// Once the offset reaches the circle, it is set just inside it along the current angle. A
		// new angle is then picked, so the next frames head toward a new point.
		if(m_Pos.sqrMagnitude >= m_fRadius * m_fRadius)
		{
			m_Pos.x = (m_fRadius - 0.1f) * Mathf.Cos(m_fAngle);
			m_Pos.y = (m_fRadius - 0.1f) * Mathf.Sin(m_fAngle);
			
			NextRandom();
		}

		// Only x and y are offset; z stays at the origin's value.
		m_Tmp = m_CameraOriginPos;
		m_Tmp.x += m_Pos.x;
		m_Tmp.y += m_Pos.y;

		m_Camera.transform.position = m_Tmp;
		
		m_fTime += Time.deltaTime;
	
		m_fRadius = Mathf.Lerp(m_MaxRadius, 0, m_fTime / m_ExplosionTime);
		
		if(m_fTime > m_ExplosionTime)
		{
			m_Camera.transform.position = m_CameraOriginPos;
		
			Destroy(gameObject);
		}
	}
}
