/*
 * Overrides vertical layout values of the sibling GUITrophyMenuScript for matching resolutions.
 * doInit runs in Awake or Start, depending on workOnAwake, and passes each overrides entry that
 * passes checkResolution to doOverride. doOverride copies the same values into four placement
 * sets: m_Placement_10_16, m_Placement_9_16, m_Placement_2_3 and m_Placement_3_4. When several
 * entries match, the later one overwrites the earlier.
 */
using System;
using UnityEngine;

public class AndroidTrophyListOverride : AndroidFixes
{
    [Serializable]
    public class AndroidOverrides
    {
        /// <summary>
        /// offset0 and offset1 go to objectsOffset[0].y and objectsOffset[1].y, startPosY goes to
        /// startPos.y, and spaceY0 through spaceY4 go to spaceY[0] through spaceY[4].
        /// </summary>
        public AndroidFixes.Resolutions resolution;
        public float m_Placement_offset0;
        public float m_Placement_offset1;
        public float m_Placement_startPosY;
        public float m_Placement_spaceY0;
        public float m_Placement_spaceY1;
        public float m_Placement_spaceY2;
        public float m_Placement_spaceY3;
        public float m_Placement_spaceY4;
    }

    /// <summary>
    /// Looked up once in doInit; doOverride then writes into its placement fields directly.
    /// </summary>
    private GUITrophyMenuScript script;
    public AndroidOverrides[] overrides;
    /// <summary>
    /// When true, the override runs in Awake; when false, it waits until Start, after every Awake
    /// in the scene has run.
    /// </summary>
    public bool workOnAwake = true;

    void Awake()
    {
        if (workOnAwake)
            doInit();
    }

    void Start()
    {
        if (!workOnAwake)
            doInit();
    }

    private void doInit()
    {
        script = GetComponent<GUITrophyMenuScript>();

        foreach (AndroidOverrides obj in overrides)
        {
            if (checkResolution(obj.resolution))
            {
                doOverride(obj);
            }
        }
    }

    /// <summary>
    /// Every value is written as is, zeros included. Only the y components change, so the other
    /// components of each offset and of startPos keep their current values. Each placement's
    /// objectsOffset needs at least two elements and its spaceY at least five.
    /// </summary>
    private void doOverride(AndroidOverrides obj)
    {
        //10:16 prefix
        script.m_Placement_10_16.objectsOffset[0].y = obj.m_Placement_offset0;
        script.m_Placement_10_16.objectsOffset[1].y = obj.m_Placement_offset1;
       
        script.m_Placement_10_16.startPos.y = obj.m_Placement_startPosY;

        script.m_Placement_10_16.spaceY[0] = obj.m_Placement_spaceY0;
        script.m_Placement_10_16.spaceY[1] = obj.m_Placement_spaceY1;
        script.m_Placement_10_16.spaceY[2] = obj.m_Placement_spaceY2;
        script.m_Placement_10_16.spaceY[3] = obj.m_Placement_spaceY3;
        script.m_Placement_10_16.spaceY[4] = obj.m_Placement_spaceY4;

        //9:16 prefix

        script.m_Placement_9_16.objectsOffset[0].y = obj.m_Placement_offset0;
        script.m_Placement_9_16.objectsOffset[1].y = obj.m_Placement_offset1;

        script.m_Placement_9_16.startPos.y = obj.m_Placement_startPosY;

        script.m_Placement_9_16.spaceY[0] = obj.m_Placement_spaceY0;
        script.m_Placement_9_16.spaceY[1] = obj.m_Placement_spaceY1;
        script.m_Placement_9_16.spaceY[2] = obj.m_Placement_spaceY2;
        script.m_Placement_9_16.spaceY[3] = obj.m_Placement_spaceY3;
        script.m_Placement_9_16.spaceY[4] = obj.m_Placement_spaceY4;

        //2:3 prefix

        script.m_Placement_2_3.objectsOffset[0].y = obj.m_Placement_offset0;
        script.m_Placement_2_3.objectsOffset[1].y = obj.m_Placement_offset1;

        script.m_Placement_2_3.startPos.y = obj.m_Placement_startPosY;

        script.m_Placement_2_3.spaceY[0] = obj.m_Placement_spaceY0;
        script.m_Placement_2_3.spaceY[1] = obj.m_Placement_spaceY1;
        script.m_Placement_2_3.spaceY[2] = obj.m_Placement_spaceY2;
        script.m_Placement_2_3.spaceY[3] = obj.m_Placement_spaceY3;
        script.m_Placement_2_3.spaceY[4] = obj.m_Placement_spaceY4;

        //3:4 prefix

        script.m_Placement_3_4.objectsOffset[0].y = obj.m_Placement_offset0;
        script.m_Placement_3_4.objectsOffset[1].y = obj.m_Placement_offset1;

        script.m_Placement_3_4.startPos.y = obj.m_Placement_startPosY;

        script.m_Placement_3_4.spaceY[0] = obj.m_Placement_spaceY0;
        script.m_Placement_3_4.spaceY[1] = obj.m_Placement_spaceY1;
        script.m_Placement_3_4.spaceY[2] = obj.m_Placement_spaceY2;
        script.m_Placement_3_4.spaceY[3] = obj.m_Placement_spaceY3;
        script.m_Placement_3_4.spaceY[4] = obj.m_Placement_spaceY4;
    }
}
