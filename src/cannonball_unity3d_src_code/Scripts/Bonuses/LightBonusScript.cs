using UnityEngine;

public class LightBonusScript : BaseBonusScript {

	public string m_Msg;

	//static property for easy access beetween bonus and blocks scripts
	public static float s_LightOffTime = 1.0f;
	public static float s_LightOnTime = 0.5f;
	public static float s_LightMinCoef = 0.1f;


	public static int s_Score = 500;
	public static string s_BonusMsg = "Light bonus: " ;

	// Use this for initialization
	void Start ()
	{
		//notify all blocks to dark
		Object[] allObjects = GameObject.FindObjectsOfType(typeof(GameObject));

		foreach(GameObject obj in allObjects)
		{
			obj.SendMessage("OnLightOff", SendMessageOptions.DontRequireReceiver);
		}

		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
