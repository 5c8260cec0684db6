using UnityEngine;

public class CoinController : MonoBehaviour {
    [SerializeField] private ParticleSystem particle;

    public void OnPlayerCollided () {
        particle.Emit(1);
        // Detaching keeps the particle alive, where the coin was, when the coin is deactivated.
        particle.transform.SetParent(null, true);
        gameObject.SetActive(false);
    }
}
