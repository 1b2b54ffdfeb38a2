/*
 * A platform whose extra box colliders are solid only while GameManager.currentSide equals a
 * chosen side, with move targets placed by hand in the Inspector. Start leaves only the first
 * collider enabled, and SetHiddenColliders or IsOnHiddenPlatform then enables collider 1 or 2 when
 * the side matches its field. SetPreviousSide records the old side. GetMoveToLocation then returns
 * a reverse position stored by PossibleReversePositionFromHiddenPlatform, or else the corner
 * object shared by the old and new sides.
 */
using UnityEngine;

public class PlatformObstacle1 : MonoBehaviour
{
    GameManager.FourSide previousSide;
    Vector3 moveToLocation = Vector3.zero;

    public GameObject corner1Loc;
    public GameObject corner2Loc;
    public GameObject corner3Loc;
    public GameObject corner4Loc;
    BoxCollider[] allBoxColliders;
    /// <summary>
    /// This is the side on which collider 1 is solid. beforeHidden1 and reversePosition1 give where
    /// to move when leaving this side for beforeHidden1.
    /// </summary>
    public GameManager.FourSide hiddenObjectAppearsDuringBackground1;
    public GameManager.FourSide beforeHidden1;
    public GameObject reversePosition1;
    public GameManager.FourSide hiddenObjectAppearsDuringBackground2;
    public GameManager.FourSide beforeHidden2;
    public GameObject reversePosition2;

    // Start is called before the first frame update
    void Start()
    {
        allBoxColliders = GetComponents<BoxCollider>();
        // The loop starts at index 1, so only the base collider stays solid until a side check
        // enables a hidden part.
        for(int i = 1; i < allBoxColliders.Length; i++)
        {
            allBoxColliders[i].enabled = false;
        }
    }
    public Vector3 PossibleReversePositionFromHiddenPlatform()
    {
        // This fires when moving from a hidden part's side to its beforeHidden side, for example
        // previous equal to hiddenObjectAppearsDuringBackground1 and current equal to
        // beforeHidden1. If the first pair matches but reversePosition1 is null, the second pair
        // is not checked and zero is returned.
        if(previousSide == hiddenObjectAppearsDuringBackground1 && GameManager.currentSide == beforeHidden1)
        {
            if(reversePosition1 != null)
            {
                // The position is stored, so GetMoveToLocation returns it until
                // ResetMoveToLocation.
                return moveToLocation = reversePosition1.transform.position;
            }
        }
        else if (previousSide == hiddenObjectAppearsDuringBackground2 && GameManager.currentSide == beforeHidden2)
        {
            if(reversePosition2 != null)
            {
                return moveToLocation = reversePosition2.transform.position;
            }
        }

        return Vector3.zero;
    }
    public void SetPreviousSide(GameManager.FourSide lastSide)
    {
        previousSide = lastSide;
    }
    /// <summary>
    /// Toggles the same way as SetHiddenColliders but reads GameManager.currentSide. The length
    /// checks skip a part that has no collider.
    /// </summary>
    public void IsOnHiddenPlatform()
    {
        //change the array size to change how many hidden parts of a platform there are you can make
        if (GameManager.currentSide == hiddenObjectAppearsDuringBackground2 && allBoxColliders.Length > 2)
        {
            allBoxColliders[2].enabled = true;
        }
        else if (GameManager.currentSide != hiddenObjectAppearsDuringBackground2 && allBoxColliders.Length > 2)
        {
            allBoxColliders[2].enabled = false;
        }
        if (GameManager.currentSide == hiddenObjectAppearsDuringBackground1 && allBoxColliders.Length > 1)
        {
            allBoxColliders[1].enabled = true;
        }
        else if (GameManager.currentSide != hiddenObjectAppearsDuringBackground1 && allBoxColliders.Length > 1)
        {
            allBoxColliders[1].enabled = false;
        }
    }
    public void SetHiddenColliders(GameManager.FourSide currentSide)
    {
        //change the array size to change how many hidden parts of a platform there are you can make
        if (currentSide == hiddenObjectAppearsDuringBackground2 && allBoxColliders.Length > 2)
        {
            allBoxColliders[2].enabled = true;
        }
        else if (currentSide != hiddenObjectAppearsDuringBackground2 && allBoxColliders.Length > 2)
        {
            allBoxColliders[2].enabled = false;
        }
        if (currentSide == hiddenObjectAppearsDuringBackground1 && allBoxColliders.Length > 1)
        {
            allBoxColliders[1].enabled = true;
        }
        else if (currentSide != hiddenObjectAppearsDuringBackground1 && allBoxColliders.Length > 1)
        {
            allBoxColliders[1].enabled = false;
        }
    }

    public void ResetMoveToLocation()
    {
        moveToLocation = Vector3.zero;
    }
    /// <summary>
    /// Uses the same corner table as Obstacle but reads each corner object's current position. The
    /// four corner references must be assigned, or a matching case throws.
    /// </summary>
    public Vector3 GetMoveToLocation(GameManager.FourSide currentSide)
    {
        if (moveToLocation != Vector3.zero)
        {
            return moveToLocation;
        }
        if (GameManager.FourSide.Front == previousSide && GameManager.FourSide.Right == currentSide)
        {
            return corner1Loc.transform.position;
        }
        else if (GameManager.FourSide.Front == previousSide && GameManager.FourSide.Left == currentSide)
        {
            return corner2Loc.transform.position;
        }
        else if (previousSide == GameManager.FourSide.Left && GameManager.FourSide.Front == currentSide)
        {
            return corner2Loc.transform.position;
        }
        else if (previousSide == GameManager.FourSide.Left && GameManager.FourSide.Back == currentSide)
        {
            return corner3Loc.transform.position;
        }
        else if (previousSide == GameManager.FourSide.Back && GameManager.FourSide.Left == currentSide)
        {
            return corner3Loc.transform.position;
        }
        else if (previousSide == GameManager.FourSide.Back && GameManager.FourSide.Right == currentSide)
        {
            return corner4Loc.transform.position;
        }
        else if (previousSide == GameManager.FourSide.Right && GameManager.FourSide.Front == currentSide)
        {
            return corner1Loc.transform.position;
        }
        else if (previousSide == GameManager.FourSide.Right && GameManager.FourSide.Back == currentSide)
        {
            return corner4Loc.transform.position;
        }
        return Vector3.zero;
    }
}
