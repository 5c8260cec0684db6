using UnityEngine;

/// <summary>
/// The on-screen joystick: its base shows at the touch point while the finger is down, and its knob
/// sits off the base along the drag, no farther than the base's radius.
/// </summary>
public class UIJoystick : BehaviourSingleton<UIJoystick> {
    [SerializeField] private RectTransform joystickBase;
    [SerializeField] private RectTransform knob;
    [SerializeField] private float radius = 100f;
    private Vector3 direction;

    public void Show(bool show, Vector2 position) {
        this.joystickBase.gameObject.SetActive(show);
        this.joystickBase.anchoredPosition = position;
    }

    public void SetRotation(Vector3 direction) {
        this.direction = direction;
    }

    public void UpdateJoystick(float distance) {
        this.knob.anchoredPosition = new Vector2(this.direction.x, this.direction.y) * Mathf.Clamp(distance, 0, this.radius);
    }
}
