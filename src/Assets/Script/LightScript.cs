/*
 * Fades a light's color and the scene ambient color to a dim level and back over set times.
 * OnLightOff and OnLightOn record the current colors as the fade's start and set a fading state.
 * Update then lerps both colors each frame until the timer runs out.
 */
using UnityEngine;

public class LightScript : MonoBehaviour 
{
	enum eLightState
	{
		eLS_On,
		eLS_TurningOff,
		eLS_Off,
		eLS_TurningOn
	}
	
	// Use this for initialization
	void Start () {
		m_LightState = eLightState.eLS_On;
		m_fOffTime = LightBonusScript.s_LightOffTime;
		m_fOnTime = LightBonusScript.s_LightOnTime;
		
		m_bFirstTime = true;
	}
	
	void OnSetupLight()
	{
		m_OriginAmbientColor = m_AmbientStartColor = RenderSettings.ambientLight;
		m_OriginLightColor = m_LightStartColor = light.color; 
		// The dim target is the original scaled toward black, so a coefficient of 0.3 leaves 30%
		// of each channel.
		m_LightOffColor = Color.Lerp(Color.black, m_OriginLightColor, LightBonusScript.s_LightMinCoef);
		m_AmbientOffColor = Color.Lerp(Color.black, m_OriginAmbientColor, LightBonusScript.s_LightMinCoef);		
	}
	
	void OnLightOff()
	{
		if(m_bFirstTime)
		{
			// Runs once so that every later fade reuses the same originals and dim targets.
			OnSetupLight();
			m_bFirstTime = false;
		}
		
		// The fade starts from the current color, so it can begin partway through the opposite
		// fade without a jump.
		m_LightStartColor = light.color; 
		m_AmbientStartColor = RenderSettings.ambientLight;
		m_LightState = eLightState.eLS_TurningOff;
		m_fTimer = m_fOffTime;
	}
	
	void OnLightOn()
	{
		m_LightStartColor = light.color; 
		m_AmbientStartColor = RenderSettings.ambientLight;
		m_LightState =  eLightState.eLS_TurningOn;
		m_fTimer = m_fOnTime;
	}
	
	
	// Update is called once per frame
	void Update () {
		if(m_LightState == eLightState.eLS_TurningOff)
		{
			m_fTimer -= Time.deltaTime;
			if(m_fTimer < 0.0f)
			{
				m_fTimer = 0.0f;
				m_LightState = eLightState.eLS_Off;
			}
			
			// The coefficient falls from 1 to 0. With a 2 s off time, 0.5 s in gives 0.75, so the
			// color still sits 75% of the way from dim to start.
			float fCoef = m_fTimer/m_fOffTime;
			
			light.color = Color.Lerp(m_LightOffColor, m_LightStartColor, fCoef);
			RenderSettings.ambientLight = Color.Lerp(m_AmbientOffColor, m_AmbientStartColor, fCoef);
		}
		else if(m_LightState == eLightState.eLS_TurningOn)
		{
			m_fTimer -= Time.deltaTime;
			if(m_fTimer < 0.0f)
			{
				m_fTimer = 0.0f;
				m_LightState =eLightState.eLS_On;
			}
			
			float fCoef = m_fTimer/m_fOnTime;
			
			light.color = Color.Lerp(m_OriginLightColor, m_LightStartColor, fCoef);
			RenderSettings.ambientLight = Color.Lerp(m_OriginAmbientColor, m_AmbientStartColor, fCoef);
		}
	}
	
	Color m_OriginLightColor;
	Color m_OriginAmbientColor;
	
	Color m_LightOffColor;
	Color m_AmbientOffColor;
	
	float m_fOffTime;
	float m_fOnTime;
	
	Color m_LightStartColor;
	Color m_AmbientStartColor;
	
	float m_fTimer;
	bool  m_bFirstTime;
	eLightState m_LightState;
}
