using UnityEngine;

/// <summary>
/// Spins this object around the world origin every frame, and lets the Down arrow lower it.
/// </summary>
public class AutoRotate : MonoBehaviour
{
    private float angle;
    private float speed = 0.5f;
    private float timer;
    private Vector3 downwardSpeed;
    private float downSpeed = 2f;


    // Start is called before the first frame update
    void Start()
    {
        angle = 0f;
        downwardSpeed = Vector3.down;
    }

    // Update is called once per frame
    void Update()
    {
        angle += Time.deltaTime * speed;
        // Turns by speed degrees per frame, not per second, about the vertical axis through the
        // world origin.
        transform.RotateAround(Vector3.zero,Vector3.up ,speed);

        //to quickly see end result if needed
        if (Input.GetKey(KeyCode.DownArrow))
        {
            transform.position += downwardSpeed * Time.deltaTime * downSpeed;
        }
    }
}
