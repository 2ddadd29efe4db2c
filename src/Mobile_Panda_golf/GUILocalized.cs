/*
 * Shows one language-specific UI prefab as this object's child, rebuilt on Awake and whenever
 * Localize is called. Old children are destroyed, then the first prefab whose name contains the
 * current language, else the default language, else Prefabs[0], is instantiated. Each instance
 * gets MainCamera and ClickScript/ClickMethod wiring.
 */
using UnityEngine;

public class GUILocalized : MonoBehaviour,ILocalized {
    public GameObject[] Prefabs;
    public Camera MainCamera;
    public MonoBehaviour ClickScript;
    public string ClickMethod;

    void Awake()
    {
        Localize();
    }

    void CreateInstance(GameObject prefab)
    {
        GameObject inst = Instantiate(prefab) as GameObject;
        inst.transform.parent = transform;
        IUseCamera useC = inst.GetComponent(typeof(IUseCamera)) as IUseCamera;
        if(useC != null&&MainCamera!=null)
        {
            useC.SetCamera(MainCamera);
        }

        UIButton btn = inst.GetComponent(typeof(UIButton)) as UIButton;
        if (btn != null)
        {
            btn.scriptWithMethodToInvoke = ClickScript;
            btn.methodToInvoke = ClickMethod;
        }
    }

    public void Localize()
    {
        // Unity's Destroy takes effect at the end of the frame, so the child count stays fixed
        // during this loop and every existing child is removed.
        for (int i = 0; i < transform.GetChildCount(); i++)
        {
            GameObject o = transform.GetChild(i).gameObject;
            Destroy(o);
        }

        string language = AvalonSingletonMonoBehaviourAuto<AvalonLocalization>.instance.currentLanguage.ToUpper();
        string defaultLang = AvalonSingletonMonoBehaviourAuto<AvalonLocalization>.instance.defaultLanguage.ToUpper();

        bool found = false;
        for (int i = 0; i < Prefabs.Length; i++)
        {
            GameObject o = Prefabs[i];
            // The upper-cased substring test makes matching case-insensitive, and array order
            // decides ties.
            if (o.name.ToUpper().Contains(language))
            {
                CreateInstance(o);
                found = true;
                break;
            }
        }

        if (!found)
        {
            for (int i = 0; i < Prefabs.Length; i++)
            {
                GameObject o = Prefabs[i];
                if (o.name.ToUpper().Contains(defaultLang))
                {
                    CreateInstance(o);
                    found = true;
                    break;
                }
            }
        }

        // With an empty Prefabs array, nothing is created.
        if(!found && Prefabs.Length >= 1)
        {
            CreateInstance(Prefabs[0]);
        }
        
    }
}
