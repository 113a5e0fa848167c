/*
 * Moves a Rigidbody2D from the horizontal and vertical input axes, and starts the dialogue of any
 * DialogueElement on an "Obstacle"-tagged trigger it enters.
 */
using UnityEngine;

public class PlayerDialogueController : MonoBehaviour
{
	
    public float speed = 1f;
    Rigidbody2D rb;
	
    float x;
    float y;
    Vector3 move;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

    }

    private void FixedUpdate()
	{
		x = Input.GetAxis("Horizontal");
		move = new Vector3( x * speed, rb.velocity.y, 0);
		rb.velocity = move;
		
        y = Input.GetAxis("Vertical");
		// The two writes combine to (x * speed, y * speed); e.g. axes 1 and 0.5 at speed 2 give
		// (2, 1).
		move = new Vector3(rb.velocity.x , y * speed, 0);
		rb.velocity = move;
	}

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Obstacle" )
        {
            DialogueElement obsCollider = col.transform.GetComponent<DialogueElement>();
            if (obsCollider != null)
            {
                obsCollider.ShowDialogue();
            }            
        }
    }
}
