/*
 * Runs a level: it reads input, tracks which of four sides the view faces, and hides or shows
 * obstacles by comparing their hue with the background hue sampled by FollowCam. Start caches the
 * player, obstacles and their renderers, keys and doors, and subscribes to events from Player,
 * FollowCam and any RandomColor on an obstacle, several of which lead to UpdateObjects. Turning
 * with A or D steps the static currentSide, starts the player's rotation and records the side left
 * in previousSide, which UpdateObjects uses to reposition the player for the new view.
 * Per-obstacle reach and fall counts are kept in arrays parallel to allObstacles and written
 * through MetricManager when the level completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class GameManager : MonoBehaviour
{
    GameObject player;
    Player playerController;

    GameObject[] allObstacles;
    Renderer[] allObstaclesRenderer;
    Color currentBackgroundColor;
    Color obstacleColor;

    Camera mainCam;
    FollowCam followCam;

    GameObject[] allKeys;
    GameObject[] allDoors;

    UI ingameUI;
    public GameObject pausePanel;
    public GameObject firstButtonSelect;
    bool firstTimeLoading = true;

    AudioSource level1Sound;

    /// <summary>
    /// The order matters: A steps forward through it and D backward, each wrapping at the ends.
    /// </summary>
    public enum FourSide
    {
        Front,
        Right,
        Back,
        Left
    }

    /// <summary>
    /// Static, so it survives a scene reload; RestartLevel and OnPlayerDeath set it back to Front.
    /// </summary>
    public static FourSide currentSide;

    FourSide previousSide;

    private Rigidbody playerRB;

    /// <summary>
    /// Both arrays share indices with allObstacles.
    /// </summary>
    private int[] fallCount;
    private int[] reachCount;

    float hue; //keeps track of hue for hiding 

    // Start is called before the first frame update
    void Start()
    {
        Time.timeScale = 1f;
        mainCam = Camera.main;
        followCam = mainCam.GetComponent<FollowCam>();
        followCam.preview += PreviewObjects;
        followCam.unpreview += UpdateObjects;
        ingameUI = GameObject.FindGameObjectWithTag("UI").GetComponent<UI>();

        player = GameObject.FindGameObjectWithTag("Player"); //FOR VERSION CONTROL where player comes from menu to level?
        playerController = player.GetComponent<Player>();
        allObstacles = GameObject.FindGameObjectsWithTag("Obstacle");
        // Renderers are cached at the same indices so UpdateObjects can toggle them without
        // looking them up again.
        allObstaclesRenderer = new Renderer[allObstacles.Length];
        for (int i = 0; i < allObstaclesRenderer.Length; i++)
        {
            allObstaclesRenderer[i] = allObstacles[i].GetComponent<Renderer>();
        }

        fallCount = new int[allObstacles.Length];
        for (int i = 0; i < fallCount.Length; i++)
        {
            fallCount[i] = 0;
        }

        reachCount = new int[allObstacles.Length];
        for (int i = 0; i < fallCount.Length; i++)
        {
            reachCount[i] = 0;
        }

        playerRB = player.GetComponent<Rigidbody>();

        playerController.CheckForPlatformFall += CheckForPlatformFall;
        playerController.ReachingObject += PlatformReach;

        playerController.levelComplete += OnLevelComplete;
        // The scene name is handed to MetricManager for both metrics before any counts are
        // written.
        MetricManager.SetLevelNamePlatformFall(SceneManager.GetActiveScene().name);
        MetricManager.SetLevelNamePlatformReach(SceneManager.GetActiveScene().name);

        allKeys = GameObject.FindGameObjectsWithTag("Key");
        allDoors = GameObject.FindGameObjectsWithTag("Door");


        playerController.updateObjects += UpdateObjects;
        playerController.showObjects += ShowAllObjects;
        playerController.onDeath += OnPlayerDeath;

        foreach (var obstacle in allObstacles)
        {
            RandomColor randomColor = obstacle.GetComponent<RandomColor>();
            if (randomColor != null)
            {
                // An obstacle with RandomColor triggers a visibility pass whenever its colors
                // change.
                randomColor.updateChangeInColors += UpdateObjects;
            }
        }

        level1Sound = GetComponent<AudioSource>();
        if (level1Sound)
        {
            level1Sound.Play();
        }

        currentSide = FourSide.Front;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs on the first frame rather than in Start, so the visibility pass sees the background
        // color FollowCam sampled in its own Start.
        if (firstTimeLoading == true)
        {
            UpdateObjects();
            firstTimeLoading = false;
        }

        //Move Left
        if (Input.GetKeyDown(KeyCode.D) &&
            !playerController.GetIsRotating() && !playerController.lockedPlayer)
        {
            
            // Postfix decrement: previousSide gets the old side and currentSide steps back, so
            // from Front it drops below Front and is wrapped to Left.
            previousSide = currentSide--;

            if (currentSide < FourSide.Front)
            {
                currentSide = FourSide.Left;
            }

            // The rotation runs as a coroutine on this component, and further turns are refused
            // while the player reports it is rotating or locked.
            StartCoroutine(playerController.RotatePlayer(-90));
        }
        //Move Right
        else if (Input.GetKeyDown(KeyCode.A) && 
            !playerController.GetIsRotating() && !playerController.lockedPlayer)
        {
            // Same in the other direction: from Left, previousSide becomes Left and currentSide
            // wraps to Front.
            previousSide = currentSide++;

            if (currentSide > FourSide.Left)
            {
                currentSide = FourSide.Front;
            }

            StartCoroutine(playerController.RotatePlayer(90));
        }

        //Player/body movement
        if (Input.GetKey(KeyCode.RightArrow))
        {
            // Horizontal speed is set every frame, so releasing both arrows sets it back to 0.
            playerController.SetSpeed(10);
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            playerController.SetSpeed(-10);
        }
        else
            playerController.SetSpeed(0);
            
        if (Input.GetKey(KeyCode.UpArrow))
        {
            playerController.Interact(true);
        }
        else
        {
            playerController.Interact(false);
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            playerController.Jump();
        }

        // Jump fires once on the press, while the held state is reported every frame.
        if (Input.GetKey(KeyCode.Space))
        {
            playerController.SetJumpPressed(true);
        }else
            playerController.SetJumpPressed(false);

        // Escape toggles pause, based on whether the panel is currently shown.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!pausePanel.activeInHierarchy)
            {
                PauseGame();
            }else
                ContinueGame();
        }
    }

    void PauseGame()
    {
        // A time scale of 0 makes Time.deltaTime zero, so timers driven by it in this and other
        // scripts stop advancing.
        Time.timeScale = 0f;
        pausePanel.SetActive(true);

        // Clearing the selection before setting the first button makes the event system treat it
        // as a fresh selection when the panel opens.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(firstButtonSelect);
    }

    void ContinueGame()
    {
        Time.timeScale = 1f;
        EventSystem.current.SetSelectedGameObject(null);
        pausePanel.SetActive(false);
    }

    public void MainMenu()
    {
        SceneManager.LoadScene("LevelSelect");
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void RestartLevel()
    {
        // currentSide is static, so it is reset before the reload or the new scene would start
        // facing the old side.
        currentSide = FourSide.Front;
        previousSide = currentSide;
        UpdateObjects();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void Resume()
    {
        // Does nothing unless the pause panel is showing.
        if (pausePanel.activeInHierarchy)
        {
            ContinueGame();
        }
    }

    private void OnPlayerDeath()
    {
        currentSide = FourSide.Front;
        previousSide = currentSide;
        // Samples the background again before the visibility pass so hue reflects the current
        // view.
        followCam.FindBackgroundColor();
        UpdateObjects();
    }

    private void PreviewObjects()
    {
        // Every obstacle is made solid and visible while previewing, regardless of color.
        for (int i = 0; i < allObstacles.Length; i++)
        {
            allObstacles[i].GetComponent<Obstacle>().SetPreviousSide(previousSide);
            foreach (BoxCollider collider in allObstacles[i].GetComponents<BoxCollider>())
            {
                collider.isTrigger = false;
            }
            allObstacles[i].GetComponent<BoxCollider>().isTrigger = false;
            allObstacles[i].GetComponent<Renderer>().enabled = true;
        }
    }

    /// <summary>
    /// Same reset as PreviewObjects, then moves the player back over the last obstacle hit.
    /// </summary>
    private void ShowAllObjects()
    {
        for (int i = 0; i < allObstacles.Length; i++)
        {
            allObstacles[i].GetComponent<Obstacle>().SetPreviousSide(previousSide);
            foreach (BoxCollider collider in allObstacles[i].GetComponents<BoxCollider>())
            {
                collider.isTrigger = false;
            }
            allObstacles[i].GetComponent<BoxCollider>().isTrigger = false;
            allObstacles[i].GetComponent<Renderer>().enabled = true;
        }

        //Wants to show the lastObstacleHit real quick to get player back on platform
        if (playerController.GetLastObstacleHit() != null && playerController.GetLastObstacleHit().GetComponent<Obstacle>() != null)
        { 
            // Set player on last button 
            Vector3 obstaclePossibleLastLocation = playerController.GetLastObstacleHit().GetComponent<Obstacle>().PossibleReversePositionFromHiddenPlatform();

            // Vector3.zero means no position was recorded. Facing Front or Back only X is taken
            // from it, facing Left or Right only Z, and the player keeps the other two
            // coordinates.
            if (obstaclePossibleLastLocation != Vector3.zero)
            {
                if (currentSide == FourSide.Back ||
                    currentSide == FourSide.Front)
                {
                    player.transform.position =
                        new Vector3(obstaclePossibleLastLocation.x, player.transform.position.y, player.transform.position.z);
                }
                else
                {
                    player.transform.position =
                        new Vector3(player.transform.position.x, player.transform.position.y, obstaclePossibleLastLocation.z);
                }
            }
        }
    }

    private void UpdateObjects()
    {
        // H from FollowCam's last raycast is the background hue every obstacle is compared
        // against.
        hue = followCam.H;

        for (int i = 0; i < allObstacles.Length; i++)
        {
            //Color and Hue of the obstacle
            obstacleColor = allObstacles[i].GetComponent<Renderer>().material.GetColor("_Color1");
            
            float hueObs;
            float satObs;
            float valObs;
            
            Color.RGBToHSV(obstacleColor, out hueObs, out satObs, out valObs);

            // Hue is compared with exact float equality, so only an identical hue hides an
            // obstacle, and not when the current side is the one returned by
            // GetSideToHideColliders. Hidden obstacles become triggers so the player passes
            // through them, and their renderer is turned off.
            if (hueObs == hue && allObstacles[i].GetComponent<Obstacle>().GetSideToHideColliders() != currentSide)//If obstacles are the same color
            {
                foreach (BoxCollider collider in allObstacles[i].GetComponents<BoxCollider>())
                {
                    collider.isTrigger = true;
                }
                allObstaclesRenderer[i].enabled = false;
            }
            else
            {
                // Any other obstacle is made solid and visible again, undoing an earlier hide.
                foreach (BoxCollider collider in allObstacles[i].GetComponents<BoxCollider>())
                {
                    collider.isTrigger = false;
                }
                allObstaclesRenderer[i].enabled = true;
            }

            allObstacles[i].GetComponent<Obstacle>().SetHiddenColliders(currentSide);

            //If the obstacle is the last one hit and its location from where the player is supposed to go has been found
            if (playerController.GetLastObstacleHit() != null &&
                playerController.GetLastObstacleHit() == allObstacles[i])
            {
                //If it is equal to a vector3 or zero, then there was no location set, and default return vector is 0,0,0
                if (playerController.GetLastObstacleHit().GetComponent<Obstacle>()
                        .GetMoveToLocation(currentSide) != Vector3.zero)
                {
                    // When the last obstacle hit has a move-to location for this side, facing
                    // Front or Back the player takes its Z, facing Left or Right its X.
                    if (currentSide == FourSide.Back ||
                        currentSide == FourSide.Front)
                    {
                        player.transform.position =
                            new Vector3(player.transform.position.x, player.transform.position.y,
                                playerController.GetLastObstacleHit().GetComponent<Obstacle>()
                                    .GetMoveToLocation(currentSide).z);
                    }
                    else
                    {
                        player.transform.position =
                            new Vector3(playerController.GetLastObstacleHit().GetComponent<Obstacle>()
                                .GetMoveToLocation(currentSide).x, player.transform.position.y,
                                player.transform.position.z);
                    }
                }


                if (playerController.GetLastObstacleHit().GetComponent<Obstacle>() != null)
                {
                    // The location is cleared after use, so a later pass does not apply it again
                    // unless it is set anew.
                    playerController.GetLastObstacleHit().GetComponent<Obstacle>().ResetMoveToLocation();
                }
            }
        }

        // Without a last obstacle, the player is placed using the corners of the current tower
        // instead.
        if (playerController.GetLastObstacleHit() == null) //If it's the last obstacle hit, this will not be called
        {
            Vector3[] corners = playerController.GetCornersOfCurrTower();

            if (corners != null)
            {
                // Reads the first four corners by position, so the array needs at least four
                // entries. Each turn sets one coordinate from one corner, e.g. Front to Right
                // copies corners[0].x and Left to Back copies corners[2].z. When previousSide
                // equals currentSide, as after a restart or death, no branch matches and the
                // player stays put.
                var closestCornerZP = corners[0];
                var closestCornerZN = corners[1];
                var closestCornerXP = corners[2];
                var closestCornerXN = corners[3];

                //From Front up
                if (previousSide == FourSide.Front && FourSide.Right == currentSide)
                {
                    player.transform.position = new Vector3(closestCornerZP.x, player.transform.position.y,
                        player.transform.position.z);
                }
                else if (previousSide == FourSide.Front && FourSide.Left == currentSide)
                {
                    player.transform.position = new Vector3(closestCornerZN.x, player.transform.position.y,
                        player.transform.position.z);
                }
                //From Left up
                else if (previousSide == FourSide.Left && FourSide.Front == currentSide)
                {
                    player.transform.position = new Vector3(player.transform.position.x,
                        player.transform.position.y, closestCornerZN.z);

                }
                else if (previousSide == FourSide.Left && FourSide.Back == currentSide)
                {
                    player.transform.position = new Vector3(player.transform.position.x,
                        player.transform.position.y, closestCornerXP.z);
                }
                //From Back up
                else if (previousSide == FourSide.Back && FourSide.Left == currentSide)
                {
                    player.transform.position = new Vector3(closestCornerXP.x,
                        player.transform.position.y, player.transform.position.z);
                }
                else if (previousSide == FourSide.Back && FourSide.Right == currentSide)
                {
                    player.transform.position = new Vector3(closestCornerXN.x,
                        player.transform.position.y, player.transform.position.z);

                }
                //From Right up
                else if (previousSide == FourSide.Right && FourSide.Front == currentSide)
                {
                    player.transform.position = new Vector3(player.transform.position.x,
                        player.transform.position.y, closestCornerZP.z);

                }
                else if (previousSide == FourSide.Right && FourSide.Back == currentSide)
                {
                    player.transform.position = new Vector3(player.transform.position.x,
                        player.transform.position.y, closestCornerXN.z);
                }
            }
        }
    }

    /// <summary>
    /// Writes both count arrays together with the obstacle list, matched by index.
    /// </summary>
    private void OnLevelComplete()
    {
        //For MetricManager data
        MetricManager.WriteFromArrayPlatformFall(allObstacles, fallCount);
        MetricManager.WriteFromArrayPlatformReach(allObstacles, reachCount);
    }

    /// <summary>
    /// Adds one to the reach count of the matching obstacle; an object not in allObstacles changes
    /// nothing.
    /// </summary>
    private void PlatformReach(GameObject obstacle)
    {
        for (int i = 0; i < allObstacles.Length; i++)
        {
            if(allObstacles[i] == obstacle){
                reachCount[i]++;
            }
        }
    }

    private void CheckForPlatformFall(GameObject obstacle)
    {
        for(int i = 0; i < allObstacles.Length; i++)
        {
            if(allObstacles[i] == obstacle)
            {
                // Each report starts its own watcher coroutine for that obstacle's index.
                StartCoroutine(CheckForPlayerFalling(i));
            }
        }
    }

    private IEnumerator CheckForPlayerFalling(int index)
    {
        // Platform is recounting players on a platform falling also,
        // there is a corutine running (CheckFroPlayerFalling) that may be sending
        // this call twice. Putting an if here to prevent error
        if (playerRB){
            // Watches for half a second; the first frame the player falls faster than 1 unit per
            // second adds one fall and sets timer to 0.5, which ends the loop, so each watcher
            // counts at most one fall.
            float timer = 0f;
            while (timer < .5)
            {
                timer += Time.deltaTime;
                
                if (playerRB.velocity.y < -1) //for some reason, some platforms may send the call twice.
                {
                    fallCount[index]++;
                    timer = .5f;
                }
                yield return null;
            }
        }
    }
}
