using UnityEngine;

public class BonusBallListScript : MonoBehaviour {

	public GameObject[] m_BallsList;//of pointers to ballObject

}
