/*
 * When CheckAllPlatform holds, Awake sets fixed m_OtherDist and m_Scale values on the sibling
 * BallsStackScript.
 */
using UnityEngine;
public class PanBallsFix : PanFixes
{
    void Awake()
    {
        if(CheckAllPlatform)
        {
            BallsStackScript script = GetComponent<BallsStackScript>();
            script.m_OtherDist = 0.06f;
            script.m_Scale = 0.6f;
        }
    }
}
