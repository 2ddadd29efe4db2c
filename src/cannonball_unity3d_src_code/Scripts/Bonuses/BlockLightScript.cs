/*
 * Darkens a block while a light bonus is active and restores it afterward. OnLightOff and
 * OnLightOn arrive as messages; each swaps materials, toggles child particle emitters and starts a
 * timer. Update moves the state to Off or On when the timer passes zero, and restores the material
 * cached in Start only on the way back on.
 */
using UnityEngine;

public class BlockLightScript : MonoBehaviour
{
    public Material m_DiffuseMaterial;

    private enum eLightState { eLS_On, eLS_TurningOff, eLS_Off, eLS_TurningOn };

    private Material m_OriginMaterial = null;

    private float m_fOffTime, m_fOnTime; //lightning procedure parameters

    private float m_fTimer;

    private eLightState m_LightState;

    void Start()
    {
        m_OriginMaterial = gameObject.renderer.material;
        m_LightState = eLightState.eLS_On;
        // Durations are copied once, so later changes to the LightBonusScript statics don't reach
        // blocks that have already started.
        m_fOffTime = LightBonusScript.s_LightOffTime;
        m_fOnTime = LightBonusScript.s_LightOnTime;
    }

    void TurnEffects(bool bOn)
    {
      //special lighting effects
      Component[] effs = GetComponentsInChildren(typeof(ParticleEmitter));
      foreach(Component c in effs)
      {
	  ParticleEmitter eff = c as ParticleEmitter;
	  if(eff)
          {
	      eff.emit = bOn;
          }
      }

    }

    void OnLightOff()
    {
        // Blocks tagged LightBlock keep their look and emitters during the dark phase.
        if (CompareTag("LightBlock") == true)//exclude this tag
            return;

        //instead of white we set diffuse material
        gameObject.renderer.material = m_DiffuseMaterial;

        m_LightState = eLightState.eLS_TurningOff;

        m_fTimer = m_fOffTime;//reset timer

        TurnEffects(false);

    }

    void OnLightOn()
    {
        if (CompareTag("LightBlock") == true)//exclude this tag
            return;

        m_LightState = eLightState.eLS_TurningOn;

        m_fTimer = m_fOnTime;

        TurnEffects(true);
    }


    // Update is called once per frame
    void Update()
    {
        //decrease lighting time
        //process states
        if (m_LightState == eLightState.eLS_TurningOff)
        {
            m_fTimer -= Time.deltaTime;

            // The Off state holds, with no timer, until OnLightOn arrives.
            if (m_fTimer < 0)
            {
                m_fTimer = 0;
                m_LightState = eLightState.eLS_Off;

            }
        }
        else
        {
            if (m_LightState == eLightState.eLS_TurningOn)
            {
                m_fTimer -= Time.deltaTime;

                if (m_fTimer < 0)
                {
                    m_fTimer = 0;
                    m_LightState = eLightState.eLS_On;

                    // The swap back waits m_fOnTime seconds. For example, with 0.5 the diffuse
                    // material stays for half a second after OnLightOn.
                    gameObject.renderer.material = m_OriginMaterial;
                }
            }
        }

    }
}
