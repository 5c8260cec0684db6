/*
 * Smoothly follows a target with a fixed offset and briefly jolts the child camera sideways for a
 * shake. Start disables the component, so following and shaking only run once something enables
 * it.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
    [SerializeField] private Transform target;
    private Vector3 initialOffset;
    public Camera camera;

    private int frameCameraOffset = 0;
    [SerializeField] private float speed = 1f;
    [SerializeField] private Vector3 staticWorldOffset = Vector3.zero;

    private void Start () {
        // The offset taken at start is kept while following.
        initialOffset = target.position - transform.position;
        
        this.enabled = false;
    }

    private void Update () {
        // A shake lasts three frames, and the camera's local position is reset on the frame the
        // count reaches zero.
        if (frameCameraOffset > 0) {
            frameCameraOffset--;
            if (frameCameraOffset == 0) {
                this.camera.transform.localPosition = Vector3.zero;
            }
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            frameCameraOffset = 3;
            // A shake moves the camera sideways by up to 0.02 units.
            this.camera.transform.localPosition = Vector3.right * Random.Range(-0.02f, 0.02f);
        }

        // Eases toward the target position plus staticWorldOffset at a rate of deltaTime times
        // speed.
        this.transform.position = Vector3.Lerp(transform.position, target.position - initialOffset + staticWorldOffset, Time.deltaTime * speed);
    }

    public void Shake() {
        frameCameraOffset = 3;
        this.camera.transform.localPosition = Vector3.right * Random.Range(-0.02f, 0.02f);
    }
}
