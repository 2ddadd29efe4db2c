using UnityEngine;

public class CatcherScript : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Block") || other.CompareTag("Ball")
		  || other.CompareTag("BallAsBlock") || other.CompareTag("LightBlock"))
		{
			LevelScript.Instance.OnDestroyBlock(other.gameObject);
		}
	}

}
