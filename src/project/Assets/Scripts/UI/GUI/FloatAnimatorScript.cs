/*
 * Eases the object's local y from StartValue to EndValue over Duration seconds, shaped by Coef;
 * Awake runs one Update to place it at once.
 */
using UnityEngine;

public class FloatAnimatorScript : MonoBehaviour {
	public float StartValue;
	public float EndValue;
	
	public float Coef = 1;
	
	public float L;
	public float w0;
	public float C1;
	public float C2;
	
	public float Duration;
	
	float current;
	float timer;
	
	Vector3 v = new Vector3();
	
	void Awake()
	{
		Update();
	}
	
	void Update () 
	{
		timer += Time.deltaTime;
		if(timer >Duration)
			timer = Duration;
		
		
		float T = timer / Duration;
		// E.g. halfway with Coef 2, T becomes 0.75.
		T = 1.0f - Mathf.Pow(T, Coef);
		
		float dV = StartValue - EndValue;
		
		v = transform.localPosition;		
		v.y = EndValue + dV * T;		
		transform.localPosition = v;
	}
}
