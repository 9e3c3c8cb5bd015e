/*
 * Moves the player each frame from the raw horizontal and vertical axes. This object is translated
 * and its position copied onto the first object tagged Player, whose Animator gets the current
 * direction and the last nonzero one.
 */
using UnityEngine;

public class Movement2D : MonoBehaviour
{
    public float moveSpeed = 0.5f;

    private float inputX;
    private float inputY;
    private Animator animator;
    private Rigidbody2D rigid;
    private float lastInputX;
    private float lastInputY;
    private GameObject player;

    // Start is called before the first frame update
    void Start()
    {
        // Throws if no object has the Player tag, since the returned array is then empty.
        player = GameObject.FindGameObjectsWithTag("Player")[0];
        animator = player.GetComponent<Animator>();
        rigid = player.GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        inputX = Input.GetAxisRaw("Horizontal");
        inputY = Input.GetAxisRaw("Vertical");

        // Normalizing keeps diagonals at the same speed: (1, 1) becomes about (0.707, 0.707).
        Vector2 movementVector = new Vector2(inputX, inputY).normalized;
        transform.Translate(movementVector * moveSpeed * Time.deltaTime);
        player.transform.position = transform.position;

        // lastInputX and lastInputY change only while moving, so the idle pose keeps the last
        // direction.
        if (movementVector != Vector2.zero)
        {
            animator.SetBool("isMoving", true);
            lastInputX = inputX;
            lastInputY = inputY;

            animator.SetFloat("lastInputX", lastInputX);
            animator.SetFloat("lastInputY", lastInputY);
        }
        else
        {
            animator.SetBool("isMoving", false);
        }

        animator.SetFloat("inputX", inputX);
        animator.SetFloat("inputY", inputY);
    }
}
