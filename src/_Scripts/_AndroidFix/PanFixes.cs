/*
 * Base class that gives its subclasses screen checks. Three properties require the app to run on
 * Android, a Windows player or the Windows editor, and then test Screen.width and Screen.height in
 * pixels; the fourth only tests for Android. The checks overlap, so one screen can pass several of
 * them.
 */
using UnityEngine;

public class PanFixes : MonoBehaviour
{
    public bool CheckAllPlatform
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.WindowsEditor)
            {
                // Needs a width under 600 and a height over 600: 540x960 passes, 600x1024 does
                // not.
                if (Screen.width < 600 && Screen.height > 600)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool CheckHDPlatform
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.WindowsEditor)
            {
                // 720x1280 passes. A width of exactly 768 fails here and also fails
                // CheckSuperHDPlatform, which needs more than 768.
                if (Screen.width < 768 && Screen.height >= 900)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool CheckSuperHDPlatform
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (Screen.width > 768)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool CheckAndroidPlatform
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return true;
            }
            return false;
        }
    }
}
