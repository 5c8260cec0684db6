using UnityEngine;
using Xunit;

// The stand-in and the game's singletons hold static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh game from scene 0 through the host, as the start command runs it.
static class Play
{
    public static PlayerController Player { get { return Host.player; } }
    public static AIPlayerController[] Fighters { get { return Object.FindObjectsOfType<AIPlayerController>(); } }

    // The AI fighters stand still unless a test needs them to fight.
    public static void Start(bool fighting = false)
    {
        Host.Start();
        Host.Frames(3);
        foreach (AIPlayerController fighter in Fighters) fighter.enabled = fighting;
    }

    public static void Tap(float x)
    {
        Host.Frames(2, new Vector3(x, 960, 0));
        Host.Frames(10);
    }

    public static void Place(Component c, float x, float z)
    {
        c.transform.position = Player.transform.position + new Vector3(x, 0, z);
    }

    public static bool Emitting(Component unit, string level)
    {
        return unit.transform.Find("GroundPivot/Aura/" + level).GetComponent<ParticleSystem>().emission.enabled;
    }
}
