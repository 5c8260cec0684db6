using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStarter : BehaviourSingleton<GameStarter> {
    public enum GameState { LOADING, GAME, RESTART }

    public GameState gameState;
    public float timeStart;
    public int playerDied;
    public int batsKilled;
    public Transform zoneTransform;
    public Sprite[] flags;
    [SerializeField] private CameraController cameraController;
    [SerializeField] private TextMeshProUGUI scoreBoard;
    private bool scoreNextFrame = false;

    private void Awake() {
        // The starter of a freshly loaded scene takes over, with its counters at zero.
        instance = this;
    }

    private void Start() {
        LoadingController.Create();
        BehaviourSingleton<LoadingController>.Instance.ShowInstant();
        StartCoroutine(this.EnterGame());
    }

    IEnumerator EnterGame() {
        // One frame later every Start of the scene has run, CameraController's among them.
        yield return null;
        BehaviourSingleton<LoadingController>.Instance.Hide();
        this.ChangeState(GameState.GAME);
    }

    public void ChangeState(GameState state) {
        this.gameState = state;
        if (state == GameState.GAME) {
            this.timeStart = Time.time;
            this.cameraController.enabled = true;
        } else if (state == GameState.RESTART) {
            BehaviourSingleton<LoadingController>.Instance.Show(0.35f, () => SceneManager.LoadScene(0));
        }
    }

    public void ScoreUpdated(bool now) {
        if (now) {
            this.scoreBoard.text = string.Join("\n", FindObjectsOfType<PlayerController>()
                .OrderByDescending(l => l.playerScore)
                .Select(l => l.playerName + " " + (int)l.playerScore));
        } else {
            this.scoreNextFrame = true;
        }
    }

    private void LateUpdate() {
        if (this.scoreNextFrame) {
            this.scoreNextFrame = false;
            this.ScoreUpdated(true);
        }
    }
}
