/*
 * Static tuning values shared by the game; PoolSets gives, for each key, the Resources path and
 * how many copies PoolFactory creates up front.
 */
using UnityEngine;


public static class GameConfig {
    public static float Friction = 8;
    public static PoolConfig[] PoolSets = new PoolConfig[]{
        new PoolConfig() {
            key = "Bush",
            path = "Prefabs/Bush",
            count = 300
        },
        new PoolConfig() {
            key = "Bat",
            path = "Prefabs/Bat",
            count = 150
        },
        new PoolConfig() {
            key = "Slime",
            path = "Prefabs/Slime",
            count = 300
        }
    };

    public static Vector2 GridSize = new Vector2(11,11);
    public static int OcculusionGridSize = 3;
    public static int GridMultiplier = 5;
}
