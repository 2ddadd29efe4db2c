/*
 * Animates a stack of balls. The list entry at index 0 is the "next" ball, shown full-size at the
 * next locator. Later entries sit in a column that starts at the other locator, one m_OtherDist
 * step apart along m_OtherUpDir. Push and Pop only choose an animation state, and Update then
 * drives it frame by frame through two phases, swapping a ball's object between the next and other
 * prefab sets as it moves between the two spots. Finish completes any running animation at once
 * before a new one starts, and the counter text is refreshed when an animation ends.
 */
using UnityEngine;
using System.Collections;

public class BallsStackScript : MonoBehaviour
{
	/// <summary>
	/// Pairs a spawned object with its prefab index, so the same ball can be re-created from either
	/// prefab array when it moves between the next spot and the column.
	/// </summary>
	private class BallInfo
	{
		public GameObject	obj;
		public int		id;
	}
	
	/// <summary>
	/// Adding1 and Removing1 are first phases, and each hands over to its second phase, which ends
	/// in Inactive. Removing1 goes straight to Inactive when it removes the last ball.
	/// </summary>
	private enum AnimState
	{
		Inactive,
		Adding1,
		Adding2,
		Removing1,
		Removing2
	}
	
	public GameObject[] m_NextPrefabs;
	public GameObject[] m_OtherPrefabs;
	
	public float		m_Scale			= 0.5f;
	public GameObject	m_NextLocator;
	public GameObject	m_OtherLocator;
	/// <summary>
	/// Entries at a list index above this are kept at zero scale; with 4, indices 1 to 4 are
	/// visible.
	/// </summary>
	public int			m_MaxOtherBalls	= 4;
	
	public Vector3		m_OtherUpDir;
	public float		m_OtherDist;
	
	public  AudioClip	AddingSound1	= null;
	public  AudioClip	AddingSound2	= null;
	
	public  AudioClip	RemovingSound1	= null;
 	public  AudioClip	RemovingSound2	= null;
	
	public 	float		AddingTime1		= 1f;
	public 	float		AddingTime2		= 1f;
	
	public 	float		RemovingTime1	= 1f;
	public 	float		RemovingTime2	= 1f;
	
	public  SpriteText  m_BallText		= null;

	private AnimState 	m_State			= AnimState.Inactive;
	private float		m_fTime			= 0;
	
	private int			m_iBallType;
	
	/// <summary>
	/// Holds BallInfo entries: index 0 is the next ball, and index i above 0 rests at column slot i
	/// - 1.
	/// </summary>
	private ArrayList 	m_Balls 		= new ArrayList();
	
	/// <summary>
	/// Scratch vectors reused by Update.
	/// </summary>
	private Vector3		m_v3Scale		= new Vector3();
	private Vector3		m_v3Origin		= new Vector3();
	private Vector3		m_v3Target		= new Vector3();
	
	void Awake()
	{
		// Normalized so that m_OtherDist alone sets the world spacing between column slots.
		m_OtherUpDir.Normalize();
	}
	
	void Play (AudioClip clip)
	{
		// Null clips are skipped, so each sound is optional.
		if (clip == null)
			return;
		
		AudioSource.PlayClipAtPoint(clip, Vector3.zero);
	}
	
	void Update()
	{
		// Removing1 shrinks the next ball from scale 1 to 0 over RemovingTime1, using t as the
		// clamped phase fraction; for example, 0.25 s into a 1 s phase gives scale 0.75.
		if (m_State == AnimState.Removing1) {
			m_fTime += Time.deltaTime;
			float t = m_fTime / RemovingTime1;
			if (t > 1.0f)
				t = 1.0f;
			
			BallInfo first = (BallInfo)m_Balls[0];
			GameObject firstObj = first.obj;
			
			if (firstObj) {
				m_v3Scale.x = m_v3Scale.y = m_v3Scale.z = (1.0f - t);
				firstObj.transform.localScale = m_v3Scale;
			}
			
			// After removal, the old index 1 ball becomes the next ball. It is rebuilt from
			// m_NextPrefabs at its column position and at m_Scale, the size Removing2 grows it
			// from.
			if (t >= 1.0f) {
				Destroy(firstObj);
				m_Balls.RemoveAt(0);
				
				if (m_Balls.Count == 0) {
					m_State = AnimState.Inactive;
					m_BallText.Text = string.Empty;
				} else {
					Play (RemovingSound2);
					
					m_BallText.Text = m_Balls.Count.ToString ();
			
					m_State = AnimState.Removing2;
					m_fTime = 0;
	
			        first = (BallInfo)m_Balls[0];
					m_v3Origin = first.obj.transform.position;
					int ballID = first.id;
					          
					Destroy (first.obj);
					
					GameObject newObj = (GameObject)Instantiate(m_NextPrefabs[ballID], m_v3Origin, Quaternion.identity);
			
			        first.obj = newObj;
	
					m_v3Scale.x = m_v3Scale.y = m_v3Scale.z = m_Scale;
					newObj.transform.localScale = m_v3Scale;
					newObj.transform.parent = transform;
				}
			}
			
        }
		else if (m_State == AnimState.Removing2) {
			// Removing2 grows the new next ball from m_Scale to 1 while moving it from the other
			// locator to the next locator. It also moves each remaining ball down one slot, from
			// slot i to slot i - 1.
			m_fTime += Time.deltaTime;
			float t = m_fTime / RemovingTime2;
			if (t > 1.0f)
				t = 1.0f;

			BallInfo first = m_Balls[0] as BallInfo;
			if (first != null) {
				m_v3Scale.x = m_v3Scale.y = m_v3Scale.z = m_Scale + (1.0f - m_Scale) * t;
				first.obj.transform.localScale = m_v3Scale;
				first.obj.transform.position = Vector3.Lerp(m_OtherLocator.transform.position, m_NextLocator.transform.position, t);
			}
							
			if (m_Balls.Count > 1) {
				for (int i = 1; i < m_Balls.Count; ++i) {
					BallInfo bi = m_Balls[i] as BallInfo;
					if (bi != null) {
						m_v3Origin = m_OtherLocator.transform.position + m_OtherUpDir * m_OtherDist * i;
						m_v3Target = m_OtherLocator.transform.position + m_OtherUpDir * m_OtherDist * (i - 1);
						
						bi.obj.transform.position = Vector3.Lerp(m_v3Origin, m_v3Target, t);
						
						// The ball reaching index m_MaxOtherBalls was hidden one slot further up,
						// so it grows from 0 to 1 as it becomes visible.
						if (i == m_MaxOtherBalls) {
							m_v3Scale.x = m_v3Scale.y = m_v3Scale.z = t;
							bi.obj.transform.localScale = m_v3Scale;
						}
						else if (i > m_MaxOtherBalls) {
							bi.obj.transform.localScale = Vector3.zero;
						}
					}
				}
			}
			if (t >= 1.0f) {
				m_State = AnimState.Inactive;
			}			
		}
		else if (m_State == AnimState.Adding1) {
			// Adding1 moves the current next ball into column slot 0, scaling it from 1 to m_Scale
			// (with m_Scale 0.5, t = 0.5 gives 0.75). It also shifts each column ball up from slot
			// i - 1 to slot i.
			m_fTime += Time.deltaTime;
			float t = m_fTime / AddingTime1;
			if (t > 1.0f)
				t = 1.0f;
			
			BallInfo first = null;

			// With no balls there is nothing to move, so the phase ends on its first frame.
			if (m_Balls.Count == 0) {
				t = 1.0f;
			}
			else {
				first = m_Balls[0] as BallInfo;
				if (first != null) {
					m_v3Scale.x = m_v3Scale.y = m_v3Scale.z = (1.0f - (1.0f - m_Scale) * t);
					first.obj.transform.localScale = m_v3Scale;
					first.obj.transform.position = Vector3.Lerp(m_NextLocator.transform.position, m_OtherLocator.transform.position, t);
				}
				if (m_Balls.Count > 1) {
					for (int i = 1; i < m_Balls.Count; ++i) {
						BallInfo bi = m_Balls[i] as BallInfo;
						if (bi != null) {
							m_v3Origin = m_OtherLocator.transform.position + m_OtherUpDir * m_OtherDist * (i - 1);
							m_v3Target = m_OtherLocator.transform.position + m_OtherUpDir * m_OtherDist * i;
							
							bi.obj.transform.position = Vector3.Lerp(m_v3Origin, m_v3Target, t);
							
							// This ball ends at index m_MaxOtherBalls + 1 after the insert, so it
							// shrinks to 0; balls already beyond that stay hidden.
							if (i == m_MaxOtherBalls) {
								m_v3Scale.x = m_v3Scale.y = m_v3Scale.z = (1.0f - t);
								bi.obj.transform.localScale = m_v3Scale;
							}
							else if (i > m_MaxOtherBalls) {
								bi.obj.transform.localScale = Vector3.zero;
							}
						}
					}
				}
			}
			
			// The old next ball is rebuilt from m_OtherPrefabs at its column position. The pushed
			// ball is then created at zero scale and inserted at index 0, which shifts every other
			// index up by one to match the slots they just moved to.
			if (t >= 1.0f) {
				Play (AddingSound2);
				
				m_State = AnimState.Adding2;
				if (first != null) {
					m_v3Origin = first.obj.transform.position;
					int prevID = first.id;
					
					Destroy (first.obj);
					
					GameObject newObj = (GameObject)Instantiate(m_OtherPrefabs[prevID], m_v3Origin, Quaternion.identity);
					first.obj = newObj;
					newObj.transform.parent = transform;
						
				}
				GameObject createdObj = (GameObject)Instantiate(m_NextPrefabs[m_iBallType], m_NextLocator.transform.position, Quaternion.identity);
				createdObj.transform.localScale = new Vector3(0,0,0);
				BallInfo newBall = new BallInfo();
				newBall.id = m_iBallType;
				newBall.obj = createdObj;
				m_Balls.Insert(0, newBall);
			}
		}
		else if (m_State == AnimState.Adding2) {
			// Adding2 grows the newly inserted ball from 0 to 1 over AddingTime2.
			m_fTime += Time.deltaTime;
			float t = m_fTime / AddingTime2;
			if (t > 1.0f)
				t = 1.0f;
			BallInfo objInfo = m_Balls[0] as BallInfo;
			if (objInfo != null) {
				m_v3Scale.x = m_v3Scale.y = m_v3Scale.z = t;
				objInfo.obj.transform.localScale = m_v3Scale;	
			}
			if (t >= 1.0f) {
				m_State = AnimState.Inactive;
				m_BallText.Text = m_Balls.Count.ToString ();
			}
		}
	}
	
	/// <summary>
	/// Runs any pending animation to its end synchronously. Setting m_fTime to float.MaxValue makes
	/// t clamp to 1 on each Update, and each call advances one phase, so two iterations settle any
	/// state; the limit of 100 only caps the loop.
	/// </summary>
	void Finish()
	{
		if (m_State == AnimState.Inactive)
			return;
		
		int loopLimit = 100;
		for (int loopCnt = 0; loopCnt < loopLimit && m_State != AnimState.Inactive; ++loopCnt) {
			m_fTime = float.MaxValue;	// each step ends its animation state
			Update();
		}
		
	}

	
	/// <summary>
	/// Rebuilds the stack from prefab indices: the first entry becomes the next ball and the rest
	/// go in the column, so each index must be valid for the array it is used with. Old objects are
	/// destroyed and a running animation is dropped without finishing.
	/// </summary>
	public void Setup(int[] ballIndices)
	{
		for (int i = 0; i < m_Balls.Count; ++i) {
			BallInfo bi = m_Balls[i] as BallInfo;
			if (bi != null && bi.obj != null) {
				Destroy(bi.obj);
			}		
		}
		
		m_Balls.Clear();
		m_State = AnimState.Inactive;
		
		for (int i = 0; i < ballIndices.Length; ++i) {
			if (i == 0) {
				GameObject gameObj = (GameObject)Instantiate(m_NextPrefabs[ballIndices[i]], m_NextLocator.transform.position, Quaternion.identity);
				BallInfo bi = new BallInfo();
				bi.obj = gameObj;
				bi.id = ballIndices[i];
				m_Balls.Add (bi);
				
				gameObj.transform.parent = transform;
			
			}
			else {
				GameObject gameObj = (GameObject)Instantiate(m_OtherPrefabs[ballIndices[i]], m_OtherLocator.transform.position + m_OtherUpDir * m_OtherDist * (i - 1), Quaternion.identity);
				gameObj.transform.parent = transform;
				BallInfo bi = new BallInfo();
				bi.obj = gameObj;
				bi.id = ballIndices[i];
				
				m_Balls.Add (bi);
				
				// Uses the same column limit as the animations: indices above m_MaxOtherBalls
				// start hidden.
				if (i > m_MaxOtherBalls) {
					gameObj.transform.localScale = Vector3.zero;
				}
			}
			
		}	
		
		m_BallText.Text = m_Balls.Count.ToString ();
    }
	
	/// <summary>
	/// The current animation is finished before the push starts. The adding sound is skipped when
	/// the stack is empty, since Adding1 then has no ball to move.
	/// </summary>
	public void Push(int BallTypeIndex)
	{
		Finish();
		
		m_State = AnimState.Adding1;
		if (m_Balls.Count != 0) {
			Play (AddingSound1);
		}
		m_fTime = 0;
		m_iBallType = BallTypeIndex;

	}
	
	/// <summary>
	/// Rescales both removal durations so they sum to time; for example, 1 s + 1 s with time 0.5
	/// gives 0.25 s each. The new values stay in the fields for later pops.
	/// </summary>
	public void Pop(float time)
	{
		Finish();
		
		float fullTime = RemovingTime1 + RemovingTime2;
		float co = time / fullTime;
		RemovingTime1 *= co;
		RemovingTime2 *= co;
		
		Pop ();
	}

	public void Pop()
	{
		Finish();
		
		// Popping an empty stack does nothing.
		if (m_Balls.Count == 0)
			return;
				
		m_fTime = 0;
		m_State = AnimState.Removing1;

		Play (RemovingSound1);
	}
	
	/// <summary>
	/// Destroy takes effect at the end of the frame, so children stay indexable while these loops
	/// run with counts taken beforehand.
	/// </summary>
	void Start()
	{
		int childCount = m_NextLocator.transform.childCount;
	
		for (int i = 0; i < childCount; ++i) {
			Destroy(m_NextLocator.transform.GetChild(i).gameObject);
		}
			
		childCount = m_OtherLocator.transform.childCount;
		
		for (int i = 0; i < childCount; ++i) {
			Destroy(m_OtherLocator.transform.GetChild(i).gameObject);
		}
	}
	
}
