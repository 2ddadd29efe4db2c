using UnityEngine;

public class AmbientLightScript : MonoBehaviour {

	public Color m_AmbientLight;

	// Use this for initialization
	void Start () {
		RenderSettings.ambientLight = m_AmbientLight;
	}
	


}
