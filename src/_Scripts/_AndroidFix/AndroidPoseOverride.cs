/*
 * Shifts or scales an object's position for matching resolutions. doInit runs in Awake or Start,
 * depending on workOnAwake. It notes whether an EZScreenPlacement is present and then applies
 * every overrides entry that passes checkResolution. doRepos edits screenPlacement.screenPos when
 * that component exists; otherwise it edits the transform's world x and y and keeps z.
 */
using System;
using UnityEngine;

public class AndroidPoseOverride : AndroidFixes
{
    [Serializable]
    public class AndroidOverrides 
    {
        public AndroidFixes.Resolutions resolution;
        public bool isSumm;
        /// <summary>
        /// The default (1,1) leaves positions unchanged when multiplying, but adds 1 per axis when
        /// isSumm is set.
        /// </summary>
        public Vector2 multiplier = new Vector2(1, 1);
    }
    private bool isEZScript;
    private EZScreenPlacement screenPlacement;
    public AndroidOverrides[] overrides;
    public bool workOnAwake = true;
    void Awake()
    {
        if (workOnAwake)
            doInit();
    }

    void Start()
    {
        if(!workOnAwake)
            doInit();
    }

    private void doInit()
    {
        screenPlacement = GetComponent<EZScreenPlacement>();
        if (screenPlacement)
        {
            isEZScript = true;
        }

        foreach (AndroidOverrides obj in overrides)
        {
            if (checkResolution(obj.resolution))
            {
                doRepos(obj);
            }
        }
    }

    private void doRepos(AndroidOverrides obj)
    {
        // Matching entries compound. For example, screenPos (100,50) with multiplier (1.5,2)
        // becomes (150,100), or (101.5,52) when isSumm is set.
        if (isEZScript)
        {
            if (obj.isSumm)
            {
                screenPlacement.screenPos.x = screenPlacement.screenPos.x + obj.multiplier.x;
                screenPlacement.screenPos.y = screenPlacement.screenPos.y + obj.multiplier.y;
            }
            else
            {
                screenPlacement.screenPos.x = screenPlacement.screenPos.x * obj.multiplier.x;
                screenPlacement.screenPos.y = screenPlacement.screenPos.y * obj.multiplier.y;
            }
        }
        else
        {
            Vector3 pos = new Vector3();
            if (obj.isSumm)
            {
                pos = new Vector3(transform.position.x + obj.multiplier.x, transform.position.y + obj.multiplier.y, transform.position.z);
            }
            else
            {
                pos = new Vector3(transform.position.x * obj.multiplier.x, transform.position.y * obj.multiplier.y, transform.position.z);
            }
            transform.position = pos;
        }
    }
}
