/*
 * Creates the tutorial prefab under the main camera, puts localized text into its tagged child,
 * and adds it to the given scroll list; it does nothing without a prefab.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
    public GameObject m_TutorialPrefab = null;
	public string m_TutorialText;

	public void Show(UIScrollList list)
	{
		if (m_TutorialPrefab != null)
		{
			GameObject newMsg = Instantiate (m_TutorialPrefab) as GameObject ;
            // The prefab's own position and rotation are read before reparenting, then reapplied
            // as camera-local offsets.
            Vector3 pos = newMsg.transform.position;
            Quaternion rot = newMsg.transform.rotation;
			newMsg.transform.parent = Camera.mainCamera.transform;
            newMsg.transform.localPosition = pos;
            newMsg.transform.localRotation = rot;
            GameObject textObject = null;
            // Only the first child tagged TutorialText is kept.
            foreach (Transform child in newMsg.GetComponentsInChildren<Transform>())
                if (!textObject && child.CompareTag("TutorialText")) textObject = child.gameObject;
            if (!textObject)
            {
                print("not found");
                return;
            }
            SpriteText text = textObject.GetComponent(typeof(SpriteText)) as SpriteText;
			if (text != null)
			{							
				// m_TutorialText serves as a localization key.
				text.Text = AvalonLocalization.instance.GetString (m_TutorialText);
			}
			list.AddItem(newMsg);
		}
	}

}
