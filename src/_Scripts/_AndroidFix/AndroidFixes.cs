/*
 * Tests the current screen against a fixed list of portrait resolutions, and maps a screen width
 * to a content tier. checkResolution only answers on Android and on the Windows editor or player.
 * There, the width must equal the bucket's first number exactly, and the height must fall in a
 * band that ends at its second number. getContentTypeViaScreen is static and needs no instance: it
 * reads only the width and sorts it into SD, HD or SuperHD.
 */
using UnityEngine;

public class AndroidFixes : MonoBehaviour {

    public enum Resolutions {
        r_240_320,
        r_320_480, 
        r_480_800, 
        r_480_854, 
        r_540_960, 
        r_600_1024, 
        r_768_1024,
        r_720_1280, 
        r_768_1280, 
        r_800_1280, 
        r_1080_1920, 
        r_1200_1920,
        r_1600_2560
    };

    /// <summary>
    /// Bands can overlap. A 480x800 screen passes both r_480_800 (700 &lt; 800 ≤ 800) and r_480_854
    /// (754 &lt; 800 ≤ 854), so a caller testing several buckets may get more than one true. A
    /// landscape size such as 1920x1080 matches nothing, because the width is only compared against
    /// each bucket's first number.
    /// </summary>
    public bool checkResolution(Resolutions reso)
    {
        if (Application.platform == RuntimePlatform.Android || 
                Application.platform == RuntimePlatform.WindowsEditor ||
                    Application.platform == RuntimePlatform.WindowsPlayer)
        {
            switch (reso)
            {
                // The three largest buckets allow a 200-pixel band; for example, 1080x1800 passes
                // since 1720 ≤ 1800 ≤ 1920. The smaller buckets use narrower bands, down to 50
                // pixels for 240x320.
                case Resolutions.r_1080_1920:
                    if (Screen.width == 1080 && Screen.height >= 1720 && Screen.height <= 1920)
                        return true;
                    break;

                case Resolutions.r_1200_1920:
                    if (Screen.width == 1200 && Screen.height >= 1720 && Screen.height <= 1920)
                        return true;
                    break;

                case Resolutions.r_1600_2560:
                    if (Screen.width == 1600 && Screen.height >= 2360 && Screen.height <= 2560)
                        return true;
                    break;

                // These six buckets exclude their lower bound. 320x400 fails r_320_480 because 400
                // is not greater than 400, while 768x924 passes r_768_1024, which uses >=.
                case Resolutions.r_240_320:
                    if (Screen.width == 240 && Screen.height > 270 && Screen.height <= 320)
                        return true;
                    break;

                case Resolutions.r_320_480:
                    if (Screen.width == 320 && Screen.height > 400 && Screen.height <= 480)
                        return true;
                    break;

                case Resolutions.r_480_800:
                    if (Screen.width == 480 && Screen.height > 700 && Screen.height <= 800)
                        return true;
                    break;

                case Resolutions.r_480_854:
                    if (Screen.width == 480 && Screen.height > 754 && Screen.height <= 854)
                        return true;
                    break;

                case Resolutions.r_540_960:
                    if (Screen.width == 540 && Screen.height > 860 && Screen.height <= 960)
                        return true;
                    break;

                case Resolutions.r_600_1024:
                    if (Screen.width == 600 && Screen.height > 924 && Screen.height <= 1024)
                        return true;
                    break;

                case Resolutions.r_768_1024:
                    if (Screen.width == 768 && Screen.height >= 924 && Screen.height <= 1024)
                        return true;
                    break;

                case Resolutions.r_720_1280:
                    if (Screen.width == 720 && Screen.height >= 1180 && Screen.height <= 1280)
                        return true;
                    break;

                case Resolutions.r_768_1280:
                    if (Screen.width == 768 && Screen.height >= 1180 && Screen.height <= 1280)
                        return true;
                    break;

                case Resolutions.r_800_1280:
                    if (Screen.width == 800 && Screen.height >= 1180 && Screen.height <= 1280)
                        return true;
                    break;

                // Reached only by a value cast from an integer outside the enum, since every
                // member has its own case.
                default:
                    return false;
            }
        }
        else
        {
            // Other platforms, such as iOS or the macOS editor, get false after this log.
            Debug.Log("Android Fix can't applied. Platform wrong!");
            return false;
        }
        // Reached when a case's width or height test fails and the switch breaks out.
        return false;
    }

    /// <summary>
    /// Only the width decides the tier, so 240x320 and 240x9999 both give SD. Widths 480 through
    /// 800 give HD, and 1080, 1200 and 1600 give SuperHD. Any unlisted width, such as 1440, falls
    /// through to SD.
    /// </summary>
    public static ContentSwitchManScript.EContentType getContentTypeViaScreen(int width, int height)
    {
        if (width == 240)
        {
            return ContentSwitchManScript.EContentType.SD;
        }
        else if (width == 320)
        {
            return ContentSwitchManScript.EContentType.SD;
        }
        else if (width == 480)
        {
            return ContentSwitchManScript.EContentType.HD;
        }
        else if (width == 540)
        {
            return ContentSwitchManScript.EContentType.HD;
        }
        else if (width == 600)
        {
            return ContentSwitchManScript.EContentType.HD;
        }
        else if (width == 720)
        {
            return ContentSwitchManScript.EContentType.HD;
        }
        else if (width == 768)
        {
            return ContentSwitchManScript.EContentType.HD;
        }
        else if (width == 800)
        {
            return ContentSwitchManScript.EContentType.HD;
        }
        else if (width == 1080)
        {
            return ContentSwitchManScript.EContentType.SuperHD;
        }
        else if (width == 1200)
        {
            return ContentSwitchManScript.EContentType.SuperHD;
        }
        else if (width == 1600)
        {
            return ContentSwitchManScript.EContentType.SuperHD;
        }
        return ContentSwitchManScript.EContentType.SD;
    }
}
