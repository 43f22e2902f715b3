/*
 * Lazy scene lookup for a single component of type T, cached in a static field.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour{

	private static T instance;

	public static T Instance{
		get{
			if( instance == null ){
				// The search runs only while the cache is null. If nothing is found, an error is
				// logged and null is returned.
				instance = (T)FindObjectOfType( typeof( T ) );

				if( instance == null ){
                    Debug.LogError(typeof(T) + "is nothing");
				}
			}
			return instance;
		}
	}
}
