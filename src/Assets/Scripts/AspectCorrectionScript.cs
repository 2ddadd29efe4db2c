using UnityEngine;

// the screen's aspect as LevelScript detects it, and the horizontal correction
// of layouts made for 2:3 (320x480) on a wider or narrower screen
public class AspectCorrectionScript : MonoBehaviour
{
	public enum AspectType
	{
		Aspect2x3,
		Aspect3x4,
		Aspect9x16
	}

	const float refRatio = 2f / 3f;
	const float epsilon = 0.05f;

	public static AspectType GetAspectType()
	{
		float ratio = (float)Screen.width / Screen.height;

		if (Mathf.Abs(ratio - refRatio) < epsilon)
			return AspectType.Aspect2x3;
		if (Mathf.Abs(ratio - 3f / 4f) < epsilon)
			return AspectType.Aspect3x4;
		return AspectType.Aspect9x16;
	}

	public static float CorrectionCoef()
	{
		return ((float)Screen.width / Screen.height) / refRatio;
	}

	public static Vector3 CorrectPosition(Vector3 pos)
	{
		pos.x *= CorrectionCoef();
		return pos;
	}
}
