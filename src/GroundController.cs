/*
 * Keeps a set of ground tiles around the player by moving them every 0.3 seconds, so a few tiles
 * can cover endless floor. The player position is snapped to a 10-unit grid, and any tile more
 * than one cell away is moved next to the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GroundController : MonoBehaviour
{
    [SerializeField]
    private Transform targetPlayer;
    [SerializeField]
    private List<GameObject> grounds = new List<GameObject>();

    private void Start() {
        StartCoroutine(IntervalUpdated(0.3f));
    }

    IEnumerator IntervalUpdated(float time){
        YieldInstruction instruction = new WaitForSeconds(time);
        while(true) {
            // This rounds to the nearest multiple of 10, so an x of 14 gives 10 and an x of 16
            // gives 20.
            int playerPositionX = Mathf.RoundToInt(this.targetPlayer.position.x / 10f) * 10; 
            int playerPositionZ = Mathf.RoundToInt(this.targetPlayer.position.z / 10f) * 10; 
            
            for (int i = 0; i < this.grounds.Count; i++) {
                GameObject ground = this.grounds [i];
                float moveX = ground.transform.position.x - playerPositionX;
                float moveZ = ground.transform.position.z - playerPositionZ;
                // A tile more than 10 units away on X moves to the cell beside the player on the
                // opposite side. For example, with the player snapped to 20 and a tile at 0, moveX
                // is -20 and the tile lies on the negative side, so the multiplier is +10 and the
                // tile moves to 30, ahead of the player.
                if (Mathf.Abs (moveX / 10) > 1f) {
               	    Vector3 direction = (ground.transform.position - this.targetPlayer.transform.position).normalized;
                    float multiplier = direction.x > 0f ? -10 : 10;
                    ground.transform.position = new Vector3 (playerPositionX + multiplier, ground.transform.position.y, ground.transform.position.z);
                }

                // This is the same wrap on Z, and it reads the tile position after the X step may
                // already have moved it.
                if (Mathf.Abs (moveZ / 10) > 1f) {
                	Vector3 direction2 = (ground.transform.position - this.targetPlayer.transform.position).normalized;
                    float multiplier2 = direction2.z > 0f ? -10 : 10;
                    ground.transform.position = new Vector3 (ground.transform.position.x, ground.transform.position.y, playerPositionZ + multiplier2);
                }
            }
        
            yield return instruction;
        }
    }
}
