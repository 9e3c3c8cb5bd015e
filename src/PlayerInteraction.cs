using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the F-key prompt while the player stands in a trigger; the prompt image is looked up by
/// name once in Start.
/// </summary>
public class PlayerInteraction : MonoBehaviour
{
    private Image img;
    private Collider2D touching;
    public Sprite[] FKeyTypes;
    // Start is called before the first frame update
    void Start()
    {
        img = GameObject.Find("PlayerInteraction").GetComponent<Image>();
        img.enabled = false;
    }

    // A key press holds for one frame, so F is read once a frame here, not in a physics callback.
    void Update()
    {
        if (touching != null)
        {
            CheckFKey(touching);
        }
    }

    void CheckFKey(Collider2D collision)
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            // Only the collider named "cave" reacts to F; other triggers are ignored.
            if (collision.transform.name == "cave")
            {
                DialogBehaviour.ActiveAndSet("cave", "洞内的黑暗宛如实质，确定要进入吗？");
            }
        }
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        touching = collision;
        if (collision.transform.name == "cave")
        {
            img.enabled = true;
            img.sprite = FKeyTypes[0];
        }

    }
    void OnTriggerExit2D(Collider2D collision)
    {
        // Hides the prompt on leaving any trigger, not just the cave.
        touching = null;
        img.enabled = false;
    }

    /// <summary>
    /// Static so other scripts can switch views; the camera with the higher depth draws on top, so
    /// the target ends at 1 and the old one at 0.
    /// </summary>
    public static void SwapCamera(string usingCamera, string targetCamera)
    {
        //改变所用相机depth至0，等待场景相机depth至1
        GameObject.Find(usingCamera).GetComponent<Camera>().depth = 0;
        GameObject.Find(targetCamera).GetComponent<Camera>().depth = 1;
    }
}
