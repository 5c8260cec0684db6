/*
 * Drives the game from Host.Start and checks three flows: the loading screen handing over to GAME
 * with a camera that follows the player, the joystick shown at the press and running the player
 * toward the drag, and taps cycling the punch combo while a long hold adds no punch.
 */
using UnityEngine;
using Xunit;

// The start, the joystick and the punch combo, through the host's scene.
public class StartTests
{
    [Fact]
    public void StartShowsTheLoadingScreenThenEntersTheGameAndTheCameraFollows()
    {
        Host.Start();
        Host.Frames(1);
        GameObject white = LoadingController.Instance.transform.Find("LoadingCanvas/Set/White").gameObject;
        CameraController follow = Object.FindObjectOfType<CameraController>();
        Assert.True(white.activeSelf);
        Assert.Equal(GameStarter.GameState.LOADING, GameStarter.Instance.gameState);

        Host.Frames(1);
        Assert.False(white.activeSelf);
        Assert.Equal(GameStarter.GameState.GAME, GameStarter.Instance.gameState);
        // timeStart is taken on the frame the game enters GAME.
        Assert.Equal(Time.time, GameStarter.Instance.timeStart);
        Assert.True(follow.enabled);

        Host.player.transform.position = new Vector3(3, 0, 0);
        Host.Frames(50);
        // After 50 frames, the camera has moved toward the player at x 3 but has not passed it.
        Assert.InRange(follow.transform.position.x, 2, 3);
    }

    [Fact]
    public void DraggingShowsTheJoystickAndRunsTowardTheDrag()
    {
        Play.Start();
        Host.Frames(1, new Vector3(540, 960, 0));
        var stick = (RectTransform)UIJoystick.Instance.transform.Find("Base");
        var knob = (RectTransform)stick.Find("Knob");
        Assert.True(stick.gameObject.activeSelf);
        Assert.Equal(new Vector2(540, 960), stick.anchoredPosition);

        // A short drag moves the knob as far, and is too short to run.
        Host.Frames(10, new Vector3(540, 1010, 0));
        Assert.Equal(new Vector2(0, 50), knob.anchoredPosition);
        Assert.Equal(Vector3.zero, Play.Player.transform.position);

        // A 300-pixel drag upward moves the knob only 100, its limit. Screen up runs the player
        // along world z, with x staying 0.
        Host.Frames(50, new Vector3(540, 1260, 0));
        Assert.Equal(new Vector2(0, 100), knob.anchoredPosition);
        Assert.True(Play.Player.transform.position.z > 0.5f);
        Assert.Equal(0, Play.Player.transform.position.x, 3);
        Assert.Equal("RUN", Play.Player.GetComponent<Animator>().state);

        // Releasing for one frame hides the joystick.
        Host.Frames(1);
        Assert.False(stick.gameObject.activeSelf);
    }

    [Fact]
    public void TapsPunchThroughTheComboAndAHoldDoesNot()
    {
        Play.Start();
        Animator animator = Play.Player.GetComponent<Animator>();
        foreach (string step in new[] { "ATTACK1", "ATTACK2", "ATTACK3", "ATTACK1" })
        {
            // Each tap is two held frames. The step is then read on the first released frame, and
            // nine more frames pass before the next tap.
            Host.Frames(2, new Vector3(700, 960, 0));
            Host.Frames(1);
            // The fourth tap wraps back to ATTACK1.
            Assert.Equal(step, animator.state);
            Host.Frames(9);
        }
        Host.Frames(20);
        Assert.Equal("IDLE", animator.state);

        Host.Frames(20, new Vector3(700, 960, 0));
        Host.Frames(20);
        // The 20-frame hold and release add nothing to the four punches the taps made.
        Assert.Equal(4, Play.Player.punches);
    }
}
