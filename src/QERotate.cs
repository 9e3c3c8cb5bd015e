/*
 * Turns the object 45 degrees around Z, negative on Q and positive on E, in small steps driven by
 * a coroutine; isRotating ignores new presses until the turn ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QERotate : MonoBehaviour
{
    public float rotateTime = 0.2f;
    private bool isRotating = false;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q) && !isRotating)
        {
            StartCoroutine(DoRotate(-45, rotateTime));
        }

        if (Input.GetKeyDown(KeyCode.E) && !isRotating)
        {
            StartCoroutine(DoRotate(45, rotateTime));
        }
    }
    private IEnumerator DoRotate(float angle, float rotateTime)
    {
        // Assumes 50 fixed updates per second: a rotateTime of 0.2 gives 10 steps of 4.5 degrees
        // each.
        float times = 50 * rotateTime;
        float deltaAngle = angle / times;
        isRotating = true;
        for (int i = 0; i < times; i++)
        {
            transform.Rotate(new Vector3(0, 0, deltaAngle));
            yield return new WaitForFixedUpdate();
        }
        isRotating = false;
    }
}
