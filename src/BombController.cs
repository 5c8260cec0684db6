/*
 * Controls a bomb that explodes once a damage event leaves its health at zero or below. Its
 * handler runs after the base one, so it sees health already updated. Two seconds after death it
 * shows an ad whose callback boosts the linked player.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BombController : BaseMovementUnit, IUnitTarget
{
    [SerializeField] private PlayerController boostPlayer;

    private int hitCount = 0;

    protected override void Start () {
        base.Start ();
        OnDamageDealt += (f, from) => {
            this.hitCount += 1;
            if (this.hitCount == 2) {
                // On the second hit health is forced back to 1, so that hit cannot trigger the
                // explosion below.
                this.healthPoints = 1;
            }

            if (this.healthPoints > 0) {
                return;
            }

            rigidBody.velocity = Vector3.zero;
            selfAnimator.Play("BOMB_BOOM");
            gameObject.layer = 3;

            SetUnitActive(false);
        };

        OnDeath += delegate () {
            StartCoroutine(DelayAds());
        };
    }

    IEnumerator DelayAds()
    {
        // The ad is shown two seconds after death, and boostPlayer is boosted in the ad's
        // callback.
        yield return new WaitForSeconds(2);
        BehaviourSingleton<AdsController>.Instance.ShowAds(() =>
        {
            boostPlayer.BoostPlayerAds();
        });
    }
}
