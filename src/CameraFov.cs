/*
 * Zooms the main camera's field of view with the mouse wheel, easing toward a clamped target each
 * frame.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CameraFov : MonoBehaviour {

    public float minFov = 30.0f;
    public float maxFov = 55.0f;
    public float defaultFov = 40.0f;
    public float speed = 0.02f;
    // Degrees per unit of scroll input: a wheel notch of about 0.1 moves the target 5 degrees.
    public float scrollSensitivity = 50.0f;

    public float currentFov;
    public float finalFov;

    public float input;

    void Start() {
        //初始化
        Camera.main.fieldOfView = defaultFov;
        finalFov = Camera.main.fieldOfView;
       
    }

    void Update() {
        currentFov = Camera.main.fieldOfView;

        //过渡缩放视野
        input = Input.GetAxis("Mouse ScrollWheel");
        if (input != 0) {
            // The target starts from the camera's current view, not the old target. Positive wheel
            // input widens the view: at 40 with input 0.1, the target becomes 45.
            finalFov = currentFov + input * scrollSensitivity;

            if (finalFov < minFov) {
                finalFov = minFov;
            } else if (finalFov > maxFov) {
                finalFov = maxFov;
            }
        }

        if (Mathf.Abs(finalFov - Camera.main.fieldOfView) >= 0.1) { //用于稳定视野
            // Each frame closes the fraction speed of the remaining gap. With 0.02, going from 40
            // toward 45, the first step reaches 40.1.
            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, finalFov, speed);
        }
       
    }
}
