/*
 * On the same object's BallsStackScript, applies m_OtherDist and m_Scale from every entry whose
 * resolution passes checkResolution. Later matching entries win.
 */
using UnityEngine;

public class AndroidBallsOverride : AndroidFixes {
	
	private BallsStackScript script;
	
	[System.Serializable]
	public class AndroidOverrides{
		public AndroidFixes.Resolutions resolution;
		public float otherDist;
		public float scale;
	}
	
	public AndroidOverrides[] overrides;
	/// <summary>
	/// Chooses whether the overrides are applied in Awake or in Start.
	/// </summary>
	public bool workOnAwake = true;
	
	void Awake(){
		if(workOnAwake) {
			doInit();
		}
	}
	
	void Start () {
		if(!workOnAwake) {
			doInit ();
		}
	}
	
	private void doInit () {
		script = GetComponent<BallsStackScript>();
		foreach(AndroidOverrides obj in overrides) {
			if(checkResolution(obj.resolution)) {
				doOverride(obj);
			}
		}
	}
	
	private void doOverride(AndroidOverrides obj) {
		// A zero field leaves the stack's existing value unchanged.
		if(obj.otherDist != 0) {
			script.m_OtherDist = obj.otherDist;
		}
		if(obj.scale != 0){
			script.m_Scale = obj.scale;
		}
	}
}
