/*
 * Base MonoBehaviour giving a subclass one static Instance, which is set in Awake or found in the
 * scene on first access.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	private static T instance;
 
	public static T Instance{
		get{
			if(instance == null)
			{
				instance = (T)FindObjectOfType( typeof(T) );
			}
			return instance;
		}
	}
 
	protected Singleton()
	{
	
	}

	protected virtual void Awake(){
		if (instance == null) {
			instance = this as T;
		} else if (instance != this) {
			// Removes only this duplicate component; its GameObject remains.
			Destroy (this);
		}
	}

	public virtual void OnDestroy()
	{
		instance = null;
	}
}
