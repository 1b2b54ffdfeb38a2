/*
 * Drives the camera's side preview and the level-complete orbit, and samples the background color
 * that GameManager compares obstacles against. Start puts the main camera in orthographic mode,
 * records its resting pose, subscribes to the Player's updateColor and levelComplete events and
 * computes two side poses turned 90 degrees either way about world up. Holding Q or E eases the
 * camera into a side pose through a coroutine and raises preview; releasing it stops the
 * coroutine, restores the resting pose and raises unpreview. The fields isRotating, isRotated and
 * timer are shared by both preview coroutines and reset on key release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class FollowCam : MonoBehaviour
{
    public LayerMask background;
    [HideInInspector] public float timeToRotate = .5f; //Camera Quick Rotation In and Out, not Clockwise/Counterclockwise
    public float previewRotateSpeed = .5f; //speed of opening slanted view
    public float rotateTimer = 3f;
    public float rotateSpeed = .5f;
    public float downSpeed = 2f;
    private Color currentBackgroundColor;//Current background color

    //Color Hue
    public float H, S, V;

    /// <summary>
    /// True once a preview has fully reached its side pose; together with isRotating it tells the
    /// key-release branches that a preview is active.
    /// </summary>
    bool isRotated = false;//check looking into camera is done 
    bool followPlayer = false;//For Camera following player
    Vector3 originalPosition;
    Quaternion originalRotation;

    GameObject lastObstacleHit;

    //Level Complete
    private Rigidbody rb;
    private float timer;
    private bool isRotating = false;
    Camera mainCam;
    public float camPositionZ;
    public float camPositionX;
    public float camPositionY;

    Quaternion leftRotate;
    Quaternion rightRotate;
    Vector3 leftPosition;
    Vector3 rightPosition;

    private float yPos;

    public delegate void Preview();
    public event Preview preview;
    public delegate void Unpreview();
    public event Unpreview unpreview;

    private GameObject player;
    private Player playerController;

    [Header("Before Rotate")]
    public GameObject beforeRotateEmptyGameObject;

    private Vector3 downward;

    private void Start()
    {
        // The resting pose sits camPositionZ behind and camPositionY above the parent's origin;
        // key release returns the camera here.
        originalPosition = new Vector3(0, camPositionY, -camPositionZ);
        originalRotation = transform.localRotation;

        mainCam = Camera.main;
        mainCam.orthographic = true;
        mainCam.transform.localPosition = Vector3.back * camPositionZ + Vector3.up * camPositionY;

        player = GameObject.FindGameObjectWithTag("Player"); //FOR VERSION CONTROL where player comes from menu to level?
        playerController = player.GetComponent<Player>();
        playerController.updateColor += FindBackgroundColor;
        playerController.levelComplete += RotateCamera;

        FindBackgroundColor();

        // Turning the starting rotation 90 degrees about world up each way gives the two side
        // views.
        leftRotate = Quaternion.AngleAxis(90, Vector3.up) * transform.rotation;
        rightRotate = Quaternion.AngleAxis(-90, Vector3.up) * transform.rotation;
        leftPosition = new Vector3(-50,camPositionY,7f);
        rightPosition = new Vector3(50,camPositionY,7f);

        downward = Vector3.down;
    }

    private void Update()
    {
        yPos = transform.localPosition.y;

        if (Input.GetKeyDown(KeyCode.Q) && !isRotating && !playerController.GetIsRotating())
        {
            playerController.LockPlayer(true);
            preview?.Invoke();
            // Which side Q opens depends on the sign of the player's X scale, so Q and E swap
            // sides when the player is flipped.
            if (player.transform.localScale.x > 0)
            {
                StartCoroutine(PreviewLeftside());
            }
            else
            {
                StartCoroutine(PreviewRightside());
            }
        }
        else if (Input.GetKeyUp(KeyCode.Q) && (isRotating || isRotated))
        {
            // Stopping the coroutines first keeps a running preview from moving the camera again
            // after the pose is restored.
            StopAllCoroutines();
            playerController.LockPlayer(false);
            unpreview?.Invoke();
            isRotated = false;
            isRotating = false;
            timer = 0;
            transform.localRotation = originalRotation;
            transform.localPosition = originalPosition;
        }

        if (Input.GetKeyDown(KeyCode.E) && !isRotating && !playerController.GetIsRotating())
        {
            playerController.LockPlayer(true);
            preview?.Invoke();
            if (player.transform.localScale.x > 0)
            {
                StartCoroutine(PreviewRightside());
            }
            else
            {
                StartCoroutine(PreviewLeftside());
            }
        }
        else if (Input.GetKeyUp(KeyCode.E) && (isRotating || isRotated))
        {
            StopAllCoroutines();
            playerController.LockPlayer(false);
            unpreview?.Invoke();
            isRotated = false;
            isRotating = false;
            timer = 0;
            transform.localRotation = originalRotation;
            transform.localPosition = originalPosition;
        }
    }

    IEnumerator PreviewLeftside()
    {
        isRotating = true;

        // timer grows by previewRotateSpeed per second and is clamped to 1, so at 0.5 the move
        // takes two seconds; each frame lerps from the current pose with that growing factor,
        // which eases in and lands exactly on the target when timer reaches 1.
        while (timer <= 1 && !isRotated)
        {
            timer += Time.deltaTime * previewRotateSpeed;
            if (timer > 1)
            {
                timer = 1;
            }

            transform.localRotation = Quaternion.Lerp(transform.localRotation, leftRotate, timer);
            transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(leftPosition.x, camPositionY, leftPosition.z), timer);

            if (timer == 1)
            {
                isRotating = false;
                isRotated = true;
            }
            yield return null;
        }
    }

    private void RotateCamera()
    {
        StartCoroutine(Rotate());
    }

    IEnumerator Rotate()
    {
        float timer = 0.0f;

        // Snaps to the marker object's pose and switches to perspective before the orbit starts.
        transform.position = beforeRotateEmptyGameObject.transform.position;
        transform.rotation = beforeRotateEmptyGameObject.transform.rotation;
        mainCam.orthographic = false;
        playerController.LockPlayer(true);
        preview?.Invoke();

        // Holds that pose for one second before orbiting.
        float shortTimer = 1;
        while (shortTimer > 0)
        {
            shortTimer -= Time.deltaTime;
            yield return null;
        }

        while (timer < rotateTimer)
        {
            // Turns rotateSpeed degrees about the world origin per frame, not scaled by
            // Time.deltaTime, while the drop moves downSpeed units per second.
            transform.RotateAround(Vector3.zero, Vector3.up, rotateSpeed);
            transform.position += downward * Time.deltaTime * downSpeed;
            
            timer += Time.deltaTime;
            // LevelComplete is called once, on the frame the accumulated time first reaches
            // rotateTimer, which also ends the loop.
            if (timer >= rotateTimer)
            {
                LevelManager.LevelComplete();
            }
            yield return null;
        }
    }

    IEnumerator PreviewRightside()
    {
        isRotating = true;

        while (timer <= 1 && !isRotated)
        {
            timer += Time.deltaTime * previewRotateSpeed;
            if (timer > 1)
            {
                timer = 1;
            }

            transform.localRotation = Quaternion.Lerp(transform.localRotation, rightRotate, timer);
            transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(rightPosition.x, camPositionY, rightPosition.z), timer);

            if (timer == 1)
            {
                isRotating = false;
                isRotated = true;
            }
            yield return null;
        }
    }

    public void FindBackgroundColor()
    {
        //raycast
        Ray ray = new Ray(mainCam.transform.localPosition, mainCam.transform.forward);
        RaycastHit hit;
        Color color = Color.white;

        // Casts along the camera's forward axis from its local position against the background
        // mask, ignoring triggers; on a miss the color stays white and H, S and V keep their
        // previous values.
        if (Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, background, QueryTriggerInteraction.Ignore))
        {
            color = hit.collider.gameObject.GetComponent<Renderer>().material.GetColor("_Color1");
            //For Hue
            Color.RGBToHSV(color, out H, out S, out V);
        }

        currentBackgroundColor = color;
    }

    public Color GetCurrentBackgroundColor()
    {
        return currentBackgroundColor;
    }
}
