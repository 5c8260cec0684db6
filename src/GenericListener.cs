using UnityEngine;

/// <summary>
/// Listens to the T it sits under.
/// </summary>
public class GenericListener<T> : MonoBehaviour where T : Component {
    protected T ObjectListened;

    protected virtual void Start() {
        this.ObjectListened = this.GetComponentInParent<T>();
    }
}
