using UnityEngine;

/// <summary>
/// Sits on a PlayerController's hit collider and turns what the hit frame touches into damage.
/// </summary>
public class HitColliderController : MonoBehaviour {
    private void OnTriggerEnter(Collider other) {
        // Body colliders sit one level below their unit.
        if (other.transform.parent == null) {
            return;
        }

        PlayerController owner = this.GetComponentInParent<PlayerController>();
        BaseActor unit = other.transform.parent.GetComponent<BaseActor>();
        if (unit == null || unit == owner || unit.IsDead()) {
            return;
        }

        float damage = owner.GetComputedDamage();
        unit.DamageDealt(-damage, owner.transform.position);
        owner.landed++;
        owner.playerScore += damage;
        owner.ShowDamgeText(unit.transform.position, damage);
        PlayerController player = unit as PlayerController;
        if (player != null) {
            player.ShowDamgeText(player.transform.position, damage, false);
        }

        // Only the human player's camera shakes.
        if (!(owner is AIPlayerController)) {
            owner.Hit();
        }
        if (player != null && !(player is AIPlayerController)) {
            player.Hit();
        }

        owner.UpdateRage();
        if (unit.IsDead()) {
            owner.KilledOpponent();
        }
    }
}
