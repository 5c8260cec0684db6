/*
 * Gives each MonoBehaviour subclass T one shared instance: Instance finds an existing component of
 * that type in the scene or creates a new GameObject for it, then keeps it across scene loads.
 */
using UnityEngine;
using UnityEngine.Events;

using UnityEngine.UI;

public abstract class BehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour{

	protected static T instance;

	public static T Instance
	{
		get {
			BehaviourSingleton<T>.ExplicitlyInstantiate();
			return BehaviourSingleton<T>.instance;
		}
	}

	public static bool Exists {
		get {
			return BehaviourSingleton<T>.instance != null;
		}
	}

	public static void ExplicitlyInstantiate() {
        // This uses Unity's bool test, so a destroyed instance also counts as missing and is
        // replaced.
        if(!BehaviourSingleton<T>.instance){
            BehaviourSingleton<T>.instance = FindObjectOfType<T>();

            if(BehaviourSingleton<T>.instance == null){
                GameObject g = new GameObject("Singleton"+typeof(T));
                BehaviourSingleton<T>.instance = g.AddComponent<T>();
            }
        
            DontDestroyOnLoad(BehaviourSingleton<T>.instance);
        }
	}
}
