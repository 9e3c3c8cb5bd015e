/*
 * Caches the direct children at Start and, every frame, copies the main camera's rotation onto
 * each of them; children added later are not turned.
 */
using UnityEngine;

public class FaceToCamera : MonoBehaviour
{
    private Transform[] allChild;

    void Start()
    {
        int childCount = transform.childCount;

        allChild = new Transform[childCount];

        for (int i = 0; i < childCount; i++)
        {
            allChild[i] = transform.GetChild(i);
        }
    }

    void Update()
    {
        for (int i = 0; i < allChild.Length; i++)
        {
            allChild[i].rotation = Camera.main.transform.rotation;
        }
    }
}
