/*
 * Moves the player's body from calls made by other scripts. SetSpeed, Jump, SetJumpPressed and
 * Interact store input, and Update turns the stored speed into velocity along the body's own right
 * axis while keeping its vertical velocity. RotatePlayer is a coroutine that turns the body about
 * the world up axis over rotateTime seconds, holding it still meanwhile; it raises showObjects
 * before the turn and updateColor and updateObjects after it. Collisions record the last obstacle
 * touched and the tower stood on, and a key taken while interacting raises levelComplete. Falling
 * below deathHeight puts the body back in the pose Start recorded.
 */
using System.Collections;
using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// While true, Update zeroes walking, SetSpeed won't flip the facing, and Jump does nothing;
    /// gravity still acts.
    /// </summary>
    public bool lockedPlayer = false;
    public float jumpSpeed = 10f;
    public float deathHeight = -10f;
    public float rotateTime = .25f; //time to turn to another side of the tower
    /// <summary>
    /// For a unit-tall body whose centre is .5 above its feet, .6 reaches .1 below them.
    /// </summary>
    public float groundDistance = .6f; //from the center down to what the player stands on

    public delegate void UpdateColor();
    public event UpdateColor updateColor;
    public delegate void LevelComplete();
    public event LevelComplete levelComplete;
    public delegate void UpdateObjects();
    public event UpdateObjects updateObjects;
    public delegate void ShowObjects();
    public event ShowObjects showObjects;
    public delegate void OnDeath();
    public event OnDeath onDeath;
    public delegate void PlatformFall(GameObject obstacle);
    public event PlatformFall CheckForPlatformFall;
    public delegate void Reaching(GameObject obstacle);
    public event Reaching ReachingObject;

    private Rigidbody rb;
    /// <summary>
    /// Its sign picks the walking direction along transform.right and, through SetSpeed, the
    /// facing.
    /// </summary>
    private float speed;
    private bool isRotating = false;
    private bool jumpPressed;
    private bool interactPressed;
    private GameObject lastObstacleHit;
    private CenterBlock currTower;
    /// <summary>
    /// Recorded once in Start, this is the pose used for every respawn.
    /// </summary>
    private Vector3 startPosition;
    private Quaternion startRotation;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        // Velocity is zeroed so the fall doesn't continue after the reset, and the last obstacle
        // is forgotten before onDeath listeners run.
        if (transform.position.y < deathHeight)
        {
            transform.position = startPosition;
            transform.rotation = startRotation;
            rb.velocity = Vector3.zero;
            lastObstacleHit = null;
            onDeath?.Invoke();
        }

        //walks along the side of the tower it faces, keeping its fall
        if (!isRotating)
        {
            // Because transform.right turns with the body, after a 90 degree RotatePlayer walking
            // runs along the new side. Skipped while rotating, since RotatePlayer pins velocity
            // itself.
            Vector3 walk = lockedPlayer ? Vector3.zero : transform.right * speed;
            rb.velocity = new Vector3(walk.x, rb.velocity.y, walk.z);
        }
    }

    public void LockPlayer(bool locked)
    {
        lockedPlayer = locked;
    }

    public bool GetIsRotating()
    {
        return isRotating;
    }

    public void SetSpeed(float newSpeed)
    {
        speed = newSpeed;
        // Only the sign of scale x changes, and only for a nonzero speed. For example, scale x 1
        // with speed -3 becomes -1, and speed 0 keeps the last facing. Status reads this sign as
        // left or right.
        if (speed != 0 && !lockedPlayer)
        {
            float scaleX = Mathf.Abs(transform.localScale.x);
            transform.localScale = new Vector3(speed > 0 ? scaleX : -scaleX, transform.localScale.y, transform.localScale.z);
        }
    }

    public void Jump()
    {
        RaycastHit hit;
        // The mask ~0 covers every layer, and triggers are ignored, so keys and doors never count
        // as ground.
        if (!lockedPlayer && !isRotating &&
            Physics.Raycast(transform.position, Vector3.down, out hit, groundDistance, ~0, QueryTriggerInteraction.Ignore))
        {
            rb.velocity = new Vector3(rb.velocity.x, jumpSpeed, rb.velocity.z);
        }
    }

    public void SetJumpPressed(bool pressed)
    {
        //letting go while still rising makes a shorter jump
        if (jumpPressed && !pressed && rb.velocity.y > 0)
        {
            rb.velocity = new Vector3(rb.velocity.x, rb.velocity.y / 2, rb.velocity.z);
        }
        jumpPressed = pressed;
    }

    public void Interact(bool pressed)
    {
        interactPressed = pressed;
    }

    public IEnumerator RotatePlayer(float angle)
    {
        // Set before anything else so that Update and Jump leave the body alone for the whole
        // turn.
        isRotating = true;
        showObjects?.Invoke();

        Quaternion fromRotation = transform.rotation;
        // The world up turn is applied after the current rotation, so the angle is about the world
        // axis, not the local one.
        Quaternion toRotation = Quaternion.AngleAxis(angle, Vector3.up) * fromRotation;
        float timer = 0f;
        while (timer < 1)
        {
            // Zeroed before every yield, so gravity added by the physics step can't build up and
            // the body hangs in place.
            rb.velocity = Vector3.zero;
            yield return null;
            // With rotateTime .25 and 1/60 s frames, each step adds 1/15, so the turn takes 15
            // frames.
            timer += Time.deltaTime / rotateTime;
            if (timer > 1)
            {
                timer = 1;
            }
            // The clamp above makes the last step land exactly on toRotation.
            transform.rotation = Quaternion.Lerp(fromRotation, toRotation, timer);
        }

        isRotating = false;
        // These events fire only once the turn has finished.
        updateColor?.Invoke();
        updateObjects?.Invoke();
    }

    public GameObject GetLastObstacleHit()
    {
        return lastObstacleHit;
    }

    public Vector3[] GetCornersOfCurrTower()
    {
        // Stays null until the body first collides with something that has a CenterBlock.
        if (currTower == null)
        {
            return null;
        }
        Vector3 tower = currTower.transform.position;
        // Each corner is the tower's position plus a CenterBlock offset, with y set to 0, giving
        // world x and z only.
        return new Vector3[]
        {
            new Vector3(tower.x + currTower.corner1.x, 0, tower.z + currTower.corner1.z),
            new Vector3(tower.x + currTower.corner2.x, 0, tower.z + currTower.corner2.z),
            new Vector3(tower.x + currTower.corner3.x, 0, tower.z + currTower.corner3.z),
            new Vector3(tower.x + currTower.corner4.x, 0, tower.z + currTower.corner4.z)
        };
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<Obstacle>() != null)
        {
            // Touching an Obstacle records it and tells listeners; touching a tower clears the
            // record instead.
            lastObstacleHit = collision.gameObject;
            ReachingObject?.Invoke(lastObstacleHit);
        }
        else if (collision.gameObject.GetComponent<CenterBlock>() != null)
        {
            currTower = collision.gameObject.GetComponent<CenterBlock>();
            lastObstacleHit = null;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.GetComponent<Obstacle>() != null)
        {
            // Leaving an Obstacle only raises the event; lastObstacleHit keeps pointing at it.
            CheckForPlatformFall?.Invoke(collision.gameObject);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        Key key = other.GetComponent<Key>();
        // The key is taken on a frame where the body is inside its trigger and interactPressed is
        // true. It is then deactivated, so the trigger can't fire again.
        if (key != null && interactPressed)
        {
            key.PlayAcquireKeySound();
            key.gameObject.SetActive(false);
            levelComplete?.Invoke();
        }
    }
}
