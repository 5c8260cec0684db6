using UnityEngine;

public class CoinController : MonoBehaviour {
    [SerializeField] private ParticleSystem particle;

    public void OnPlayerCollided () {
        particle.Emit(1);
        // Detaching keeps the particle alive when the coin is deactivated. With worldPositionStays
        // false, its local position is reused as a world position.
        particle.transform.SetParent(null, false);
        gameObject.SetActive(false);
    }
}
