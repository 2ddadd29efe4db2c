using UnityEngine;

/// <summary>
/// Your [Singleton] class must inheirit from this generic class.
/// </summary>
public class AvalonSingletonAuto<T> : MonoBehaviour where T:MonoBehaviour
{	
	//Singleton instance
	private static T _instance;
	
	//Get territory of this singleton class
	public static T instance
	{
		get{
			if(_instance == null){
				//No reference to this singleton class has written in this scene
				_instance = FindObjectOfType(typeof(T)) as T;
				if(_instance == null){
					//Inspector didn't set this singleton for us, we will create a game object having this singleton.
					GameObject obj = new GameObject();
					obj.name = typeof(T).Name;
					_instance = obj.AddComponent(typeof(T)) as T;
				}
			}
			return _instance; 
		}
	}	
	
	public virtual void Awake() 
	{
		var go = FindObjectsOfType(typeof(T));
		if(go.Length > 1){
			Debug.LogError("Only one instance of " + typeof(T).FullName + " can be created!");
		}else if(go.Length == 0){
			Debug.LogError("There's no instances of " + typeof(T).FullName + " yet. Something wrong!");
		}
    }
	
	void OnDestroy() 
	{
		_instance = null;
	} 
}
