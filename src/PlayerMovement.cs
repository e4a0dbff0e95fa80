using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Manages the movements of a player.
/// </summary>
public class PlayerMovement : NetworkBehaviour
{
    [SerializeField] private float speed;
    [SerializeField] private float jumpPower;
    
    private float yVelocity;
    private CharacterController controller;

    /// <summary>
    /// Runs once, when the player object is spawned into the world.
    /// </summary>
    private void Start()
    {
        // Each client picks its own random colour and it is not synced, so the same player can
        // look different on each screen.
        gameObject.GetComponent<Renderer>().material.SetColor("_Color", new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f)));
        //We only need to get the character controller if we own this player object.
        if (IsOwner) controller = GetComponent<CharacterController>();
    }

    /// <summary>
    /// Runs every frame.
    /// </summary>
    private void Update()
    {
        if (!IsOwner) 
            return;
        
        float horizontalAmount = Input.GetAxis("Horizontal");
        float verticalAmount = Input.GetAxis("Vertical");

        Vector3 dirVector = transform.forward * verticalAmount + transform.right * horizontalAmount;
        // Clamping stops diagonal input from being faster. Example: both axes at 1 give a length
        // of about 1.41, which is clamped to 1 and then multiplied by speed.
        float magnitude = Mathf.Clamp01(dirVector.magnitude) * speed;
        dirVector.Normalize();

        yVelocity += -18.81f * Time.deltaTime;
        if (controller.isGrounded)
        {
            // A small downward speed keeps the controller pressed to the ground. Without it,
            // gravity would keep building while standing.
            yVelocity = -0.5f;
            if (Input.GetKey(KeyCode.Space))
            {
                yVelocity = jumpPower;
            }
        }

        
        var velocity = dirVector * magnitude;
        velocity.y = yVelocity;
        controller.Move(velocity * Time.deltaTime);
    }
}
