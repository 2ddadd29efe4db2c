using UnityEngine;

public class AvalonSingletonMonoBehaviourAuto<T> : MonoBehaviour
	where T : UnityEngine.MonoBehaviour
{	
	private static T _instance;
	
	public static bool isInstantiated
	{
		get 
		{
			// The cast goes through this base type, so Unity's null check applies and a destroyed
			// instance reads as not instantiated.
			return (_instance as AvalonSingletonMonoBehaviourAuto<T>) != null; 
		}
	}
	
	public static T i
	{
		get
		{
			if(_instance == null)
			{
				//No reference to this singleton class has written in this scene
				_instance = FindObjectOfType(typeof(T)) as T;
				if(_instance == null)
				{
					//Inspector didn't set this singleton for us, we will create a game object having this singleton.
					GameObject obj = new GameObject();
					obj.name = typeof(T).Name;
					_instance = obj.AddComponent(typeof(T)) as T;
				}
			}
			return _instance; 
		}
	}
	
	public static T instance
	{
		get 
		{
			return i; 
		}
	}
	
	/// To make singleton, call bool re = base.Awake() in children Awake() function and use return code to 
	/// enable/disable Update functionality
	public virtual bool Awake()
	{
		AvalonSingletonMonoBehaviourAuto<T> singleton = _instance as AvalonSingletonMonoBehaviourAuto<T>;
		
		// A duplicate destroys its whole GameObject at once, not just the component, and returns
		// false so the subclass can skip its own setup.
		if(singleton != null && singleton != this)
		{
			DestroyImmediate(gameObject);
			Debug.Log("Second instance of '" + typeof(T) + "' detected!");
			return false;
		}
		
		_instance = this as T;
		return true;
	}
	
	void OnDestroy() 
	{
		// Only the registered instance clears the field, so destroying a duplicate leaves the
		// first one in place.
		if(_instance == this as T)	
		{
			_instance = null;
		}
	} 
}
