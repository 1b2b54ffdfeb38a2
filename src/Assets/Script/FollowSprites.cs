using UnityEngine;

public class FollowSprites : MonoBehaviour
{
    public float YOffset = 2f;

    private GameObject playerToFollow; //Usually the player
    private Vector3 offset;

    // Start is called before the first frame update
    void Start()
    {
        playerToFollow = GameObject.FindGameObjectWithTag("Player");
        offset = new Vector3(0, YOffset, 0);
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // LateUpdate reads the player's position after it has moved this frame. The offset was
        // fixed at Start, so later YOffset edits have no effect.
        transform.position = playerToFollow.transform.position + offset;
    }
}
