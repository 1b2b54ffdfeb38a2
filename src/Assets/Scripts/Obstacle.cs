/*
 * Works out which pair of four corner points a platform lies nearest to and makes its two extra
 * box colliders solid only while GameManager.currentSide is not that side. SetCorners must supply
 * the corners first. SetHiddenColliderSide, run from Start, then picks the nearest side, its two
 * neighbouring sides and a reverse point, and CreateCollider rebuilds colliders reaching from the
 * platform toward the corners. After a side change, SetPreviousSide records the old side, and
 * GetMoveToLocation returns a stored reverse point or else the corner shared by the old and new
 * sides.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    /// <summary>
    /// This is the side whose corner pair is closest to this platform. While
    /// GameManager.currentSide equals it, colliders 1 and 2 are disabled.
    /// </summary>
    GameManager.FourSide sideToHideColliders;
    GameManager.FourSide previousSide;
    /// <summary>
    /// These are the two sides next to sideToHideColliders, set together with it in
    /// SetHiddenColliderSide; for Front they are Right and Left.
    /// PossibleReversePositionFromHiddenPlatform acts only when the previous side is one of them.
    /// </summary>
    GameManager.FourSide sideBeforeLeftRotate;
    GameManager.FourSide sideBeforeRightRotate;
    /// <summary>
    /// This is a snapshot taken in Start. SetHiddenColliders indexes 1 and 2, so at least three box
    /// colliders must exist when Start runs.
    /// </summary>
    BoxCollider[] allBoxColliders;

    /// <summary>
    /// Vector3.zero means no stored target. While this is non-zero, GetMoveToLocation returns it
    /// instead of a corner, so a real target exactly at the origin would read as unset.
    /// </summary>
    Vector3 moveToLocation = Vector3.zero;
    /// <summary>
    /// SetHiddenColliderSide gives both the same point: the platform position with one coordinate
    /// moved onto the hidden side.
    /// </summary>
    Vector3 moveToLocationLeft;
    Vector3 moveToLocationRight;
    /// <summary>
    /// From the side mapping below, corner1 is shared by Front and Right, corner2 by Front and
    /// Left, corner3 by Left and Back, and corner4 by Back and Right.
    /// </summary>
    Vector3 corner1, corner2, corner3, corner4;

    // Start is called before the first frame update
    void Start()
    {
        // This reads the corners, so SetCorners must run before Start. With every corner still at
        // zero, all distance sums tie and Front is kept.
        SetHiddenColliderSide();
        allBoxColliders = GetComponents<BoxCollider>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// The corners are copied as positions, so later changes to the source points are not seen
    /// until SetHiddenColliderSide or CreateCollider runs again.
    /// </summary>
    public void SetCorners(Vector3 _corner1, Vector3 _corner2, Vector3 _corner3, Vector3 _corner4)
    {
        corner1 = _corner1;
        corner2 = _corner2;
        corner3 = _corner3;
        corner4 = _corner4;
    }
    /// <summary>
    /// Record the side being left before calling GetMoveToLocation or
    /// PossibleReversePositionFromHiddenPlatform, since both compare it with the new side.
    /// </summary>
    public void SetPreviousSide(GameManager.FourSide lastSide)
    {
        previousSide = lastSide;
    }
    public GameManager.FourSide GetSideToHideColliders()
    {
        return sideToHideColliders;
    }
    /// <summary>
    /// Clears the stored target, so the next GetMoveToLocation falls back to the corner table.
    /// </summary>
    public void ResetMoveToLocation()
    {
        moveToLocation = Vector3.zero;
    }
    /// <summary>
    /// Returns the reverse point only when the previous side neighbours the hidden side and the
    /// current side is the hidden side, for example previous Right and current Front for a Front
    /// platform. The point is also stored, so GetMoveToLocation keeps returning it until
    /// ResetMoveToLocation. Otherwise it returns zero and leaves the stored value alone.
    /// </summary>
    public Vector3 PossibleReversePositionFromHiddenPlatform()
    {
        if(previousSide == sideBeforeLeftRotate && GameManager.currentSide == sideToHideColliders)
        {
            return moveToLocation = moveToLocationLeft;
        }
        else if (previousSide == sideBeforeRightRotate && GameManager.currentSide == sideToHideColliders)
        {
            return moveToLocation = moveToLocationRight;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Returns a new array in corner1 to corner4 order.
    /// </summary>
    public Vector3[] GetCornersOfCurrTower()
    {
        return new Vector3[] { corner1, corner2, corner3, corner4 };
    }

    /// <summary>
    /// Colliders 1 and 2 are disabled together on the hidden side and enabled on every other side,
    /// and collider 0 is never touched. The null checks use Unity's overloaded equality, so a
    /// destroyed collider is skipped.
    /// </summary>
    public void SetHiddenColliders(GameManager.FourSide currentSide)
    {
        //make all hidden together
        if(currentSide == sideToHideColliders)
        {
            if (allBoxColliders[2] != null)
            {
                allBoxColliders[2].enabled = false;
            }
            if (allBoxColliders[1] != null)
            {
                allBoxColliders[1].enabled = false;
            }
        }
        else
        {
            if (allBoxColliders[2] != null)
            {
                allBoxColliders[2].enabled = true;
            }
            if (allBoxColliders[1] != null)
            {
                allBoxColliders[1].enabled = true;
            }
        }
    }
    /// <summary>
    /// Picks the corner shared by the previous and current sides; for example, previous Left and
    /// current Back gives corner3. Staying on one side or moving to the opposite side matches no
    /// case and returns zero.
    /// </summary>
    public Vector3 GetMoveToLocation(GameManager.FourSide currentSide)
    {
        if(moveToLocation != Vector3.zero)
        {
            return moveToLocation;
        }
        if(GameManager.FourSide.Front == previousSide && GameManager.FourSide.Right == currentSide)
        {
            return corner1;
        }
        else if (GameManager.FourSide.Front == previousSide && GameManager.FourSide.Left == currentSide)
        {
            return corner2;
        }
        else if(previousSide == GameManager.FourSide.Left && GameManager.FourSide.Front == currentSide)
        {
            return corner2;
        }
        else if (previousSide == GameManager.FourSide.Left && GameManager.FourSide.Back == currentSide)
        {
            return corner3;
        }
        else if (previousSide == GameManager.FourSide.Back && GameManager.FourSide.Left == currentSide)
        {
            return corner3;
        }
        else if (previousSide == GameManager.FourSide.Back && GameManager.FourSide.Right == currentSide)
        {
            return corner4;
        }
        else if(previousSide == GameManager.FourSide.Right && GameManager.FourSide.Front == currentSide)
        {
            return corner1;
        }
        else if (previousSide == GameManager.FourSide.Right && GameManager.FourSide.Back == currentSide)
        {
            return corner4;
        }
        return Vector3.zero;
    }

    private void OnTriggerEnter(Collider other)
    {
    }

    public void SetHiddenColliderSide()
    {
        BoxCollider platformCollider = GetComponent<BoxCollider>();
        Vector3 platformCenter = transform.TransformPoint(platformCollider.center);

        // Each side is scored by the sum of squared distances from the platform to its two
        // corners, and the smallest score wins. Because the comparisons are strict, ties keep the
        // earlier side. Example: corners (2,0,-2), (-2,0,-2), (-2,0,2), (2,0,2) and a platform at
        // (0,0,-5) score Front 26, Left 66, Back 106 and Right 66, so Front wins.
        float distCornAndPlatform = (this.gameObject.transform.position - corner1).sqrMagnitude + (this.gameObject.transform.position - corner2).sqrMagnitude;
        sideToHideColliders = GameManager.FourSide.Front;
        sideBeforeLeftRotate = GameManager.FourSide.Right;
        sideBeforeRightRotate = GameManager.FourSide.Left;

        float compCornAndPlatform = (this.gameObject.transform.position - corner2).sqrMagnitude + (this.gameObject.transform.position - corner3).sqrMagnitude;
        if (compCornAndPlatform < distCornAndPlatform)
        {
            distCornAndPlatform = compCornAndPlatform;
            sideToHideColliders = GameManager.FourSide.Left;
            sideBeforeLeftRotate = GameManager.FourSide.Front;
            sideBeforeRightRotate = GameManager.FourSide.Back;
        }

        compCornAndPlatform = (this.gameObject.transform.position - corner3).sqrMagnitude + (this.gameObject.transform.position - corner4).sqrMagnitude;
        if (compCornAndPlatform < distCornAndPlatform)
        {
            distCornAndPlatform = compCornAndPlatform;
            sideToHideColliders = GameManager.FourSide.Back;
            sideBeforeLeftRotate = GameManager.FourSide.Left;
            sideBeforeRightRotate = GameManager.FourSide.Right;
        }

        compCornAndPlatform = (this.gameObject.transform.position - corner4).sqrMagnitude + (this.gameObject.transform.position - corner1).sqrMagnitude;
        if (compCornAndPlatform < distCornAndPlatform)
        {
            distCornAndPlatform = compCornAndPlatform;
            sideToHideColliders = GameManager.FourSide.Right;
            sideBeforeLeftRotate = GameManager.FourSide.Back;
            sideBeforeRightRotate = GameManager.FourSide.Front;
        }


        // The reverse point is the platform position with one coordinate replaced by a corner on
        // the hidden side; in the example above, Front gives (0,0,-2).
        if (sideToHideColliders == GameManager.FourSide.Front)
        {
            moveToLocationRight = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, corner1.z);
            moveToLocationLeft = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, corner1.z);
        }
        if (sideToHideColliders == GameManager.FourSide.Right)
        {
            moveToLocationRight = new Vector3(corner1.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
            moveToLocationLeft = new Vector3(corner1.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
        }
        if (sideToHideColliders == GameManager.FourSide.Back)
        {
            moveToLocationRight = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, corner3.z);
            moveToLocationLeft = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, corner3.z);
        }
        if (sideToHideColliders == GameManager.FourSide.Left)
        {
            moveToLocationRight = new Vector3(corner3.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
            moveToLocationLeft = new Vector3(corner3.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
        }

    }

    //method used even if colliders to be hidden are used later on
    public void CreateCollider()
    {
        // Starts from a single fresh base collider, which becomes platformCollider below. Only
        // sideToHideColliders is recomputed here, so the neighbour sides and reverse points keep
        // their SetHiddenColliderSide values.
        DestroyHiddenColliders();

        BoxCollider platformCollider = GetComponent<BoxCollider>();
        Vector3 platformCenter = transform.TransformPoint(platformCollider.center);

        //for corner1 --- corner2
        float distCornAndPlatform = (this.gameObject.transform.position - corner1).sqrMagnitude + (this.gameObject.transform.position - corner2).sqrMagnitude;
        sideToHideColliders = GameManager.FourSide.Front;

        //for corner2 --- corner3
        float compCornAndPlatform = (this.gameObject.transform.position - corner2).sqrMagnitude + (this.gameObject.transform.position - corner3).sqrMagnitude;
        if (compCornAndPlatform < distCornAndPlatform)
        {
            distCornAndPlatform = compCornAndPlatform;
            sideToHideColliders = GameManager.FourSide.Left;
        }

        //for corner3 --- corner4
        compCornAndPlatform = (this.gameObject.transform.position - corner3).sqrMagnitude + (this.gameObject.transform.position - corner4).sqrMagnitude;
        if (compCornAndPlatform < distCornAndPlatform)
        {
            distCornAndPlatform = compCornAndPlatform;
            sideToHideColliders = GameManager.FourSide.Back;
        }

        //for corner4 --- corner1
        compCornAndPlatform = (this.gameObject.transform.position - corner4).sqrMagnitude + (this.gameObject.transform.position - corner1).sqrMagnitude;
        if (compCornAndPlatform < distCornAndPlatform)
        {
            distCornAndPlatform = compCornAndPlatform;
            sideToHideColliders = GameManager.FourSide.Right;
        }

        //for corner1 --- corner2 is shortest
        if (sideToHideColliders == GameManager.FourSide.Front)
        {

            // Each branch appends colliders c and d after the base, so GetComponents lists them at
            // indices 1 and 2, the pair SetHiddenColliders toggles. If the corner lies inside the
            // base collider's x and z footprint, the new collider keeps the size AddComponent gave
            // it.
            BoxCollider c = this.gameObject.AddComponent<BoxCollider>();
            if (platformCenter.x + platformCollider.size.x / 2 >= corner1.x && platformCenter.x - platformCollider.size.x / 2 <= corner1.x && platformCenter.z + platformCollider.size.z / 2 >= corner1.z && platformCenter.z - platformCollider.size.z / 2 <= corner1.z)
            {

            }
            else
            {
                // c is stretched along x from corner1 to the near edge of its own world bounds
                // around the platform centre. Example: corner1.x 2, platformCenter.x 6 and bounds
                // width 2 give cSize 3 and centre 3.5, spanning x from 2 to 5. The centre is
                // converted to local space, the size is divided by localScale.x, and the depth is
                // fixed at 1.
                float cSize = Mathf.Abs(corner1.x - (platformCenter.x - c.bounds.size.x / 2));
                float cCenter = (corner1.x + (cSize / 2));
                c.center = this.gameObject.transform.InverseTransformPoint(new Vector3(cCenter, platformCenter.y, platformCenter.z));
                c.size = new Vector3(cSize / platformCollider.transform.localScale.x, platformCollider.size.y, 1);
            }

            BoxCollider d = this.gameObject.AddComponent<BoxCollider>();
            if (platformCenter.x + platformCollider.size.x / 2 >= corner2.x && platformCenter.x - platformCollider.size.x / 2 <= corner2.x && platformCenter.z + platformCollider.size.z / 2 >= corner2.z && platformCenter.z - platformCollider.size.z / 2 <= corner2.z)
            {
            }
            else
            {
                // d uses the same steps from corner2, measured to the far bounds edge and
                // extending toward negative x.
                float dSize = Mathf.Abs(corner2.x - (d.bounds.size.x / 2 + platformCenter.x));
                float dCenter = corner2.x - (dSize / 2);
                d.center = this.gameObject.transform.InverseTransformPoint(new Vector3(dCenter, platformCenter.y, platformCenter.z));
                d.size = new Vector3(dSize / platformCollider.transform.localScale.x, platformCollider.size.y, 1);
                return;
            }
        }
        //corner2 --- corner3 is shortest
        else if (sideToHideColliders == GameManager.FourSide.Left)
        {

            BoxCollider c = this.gameObject.AddComponent<BoxCollider>();
            if (platformCenter.x + platformCollider.size.x / 2 >= corner2.x && platformCenter.x - platformCollider.size.x / 2 <= corner2.x && platformCenter.z + platformCollider.size.z / 2 >= corner2.z && platformCenter.z - platformCollider.size.z / 2 <= corner2.z)
            {

            }
            else
            {
                // On the Left side the colliders run along z, so widths and the scale divisor use
                // z components and the x size is fixed at 1.
                float cSize = Mathf.Abs(corner2.z + (c.bounds.size.z / 2 - platformCenter.z));
                float cCenter = corner2.z + (cSize / 2);
                c.center = this.gameObject.transform.InverseTransformPoint(new Vector3(platformCenter.x, platformCenter.y, cCenter));
                c.size = new Vector3(1, platformCollider.size.y, cSize / platformCollider.transform.localScale.z);
            }

            BoxCollider d = this.gameObject.AddComponent<BoxCollider>();
            if (platformCenter.x + platformCollider.size.x / 2 >= corner3.x && platformCenter.x - platformCollider.size.x / 2 <= corner3.x && platformCenter.z + platformCollider.size.z / 2 >= corner3.z && platformCenter.z - platformCollider.size.z / 2 <= corner3.z)
            {
            }
            else
            {
                float dSize = Mathf.Abs(corner3.z - (d.bounds.size.z / 2 + platformCenter.z));
                float dCenter = corner3.z - (dSize / 2);
                d.center = this.gameObject.transform.InverseTransformPoint(new Vector3(platformCenter.x, platformCenter.y, dCenter));
                d.size = new Vector3(1, platformCollider.size.y, dSize / platformCollider.transform.localScale.z);
                return;
            }
        }
        //corner3 --- corner4 is shortest
        else if (sideToHideColliders == GameManager.FourSide.Back)
        {

            BoxCollider c = this.gameObject.AddComponent<BoxCollider>();
            if (platformCenter.x + platformCollider.size.x / 2 >= corner3.x && platformCenter.x - platformCollider.size.x / 2 <= corner3.x && platformCenter.z + platformCollider.size.z / 2 >= corner3.z && platformCenter.z - platformCollider.size.z / 2 <= corner3.z)
            {
            }
            else
            {
                // Back mirrors Front: c extends from corner3 toward negative x and d from corner4
                // toward positive x.
                float cSize = Mathf.Abs(corner3.x - (c.bounds.size.x / 2 + platformCenter.x));
                float cCenter = corner3.x - (cSize / 2);
                c.center = this.gameObject.transform.InverseTransformPoint(new Vector3(cCenter, platformCenter.y, platformCenter.z));
                c.size = new Vector3(cSize / platformCollider.transform.localScale.x, platformCollider.size.y, 1);
            }

            BoxCollider d = this.gameObject.AddComponent<BoxCollider>();
            if (platformCenter.x + platformCollider.size.x / 2 >= corner4.x && platformCenter.x - platformCollider.size.x / 2 <= corner4.x && platformCenter.z + platformCollider.size.z / 2 >= corner4.z && platformCenter.z - platformCollider.size.z / 2 <= corner4.z)
            {
            }
            else
            {
                float dSize = Mathf.Abs(corner4.x + (d.bounds.size.x / 2 - platformCenter.x));
                float dCenter = corner4.x + (dSize / 2);
                d.center = this.gameObject.transform.InverseTransformPoint(new Vector3(dCenter, platformCenter.y, platformCenter.z));
                d.size = new Vector3(dSize / platformCollider.transform.localScale.x, platformCollider.size.y, 1);
                return;
            }
        }
        //corner4 --- corner1 is shortest
        else
        {

            BoxCollider c = this.gameObject.AddComponent<BoxCollider>();
            if (platformCenter.x + platformCollider.size.x / 2 >= corner1.x && platformCenter.x - platformCollider.size.x / 2 <= corner1.x && platformCenter.z + platformCollider.size.z / 2 >= corner1.z && platformCenter.z - platformCollider.size.z / 2 <= corner1.z)
            {
            }
            else
            {
                // Right mirrors Left along z: c grows from corner1 toward positive z and d from
                // corner4 toward negative z.
                float cSize = Mathf.Abs(corner1.z + (c.bounds.size.z / 2 - platformCenter.z));
                float cCenter = corner1.z + (cSize / 2);
                c.center = this.gameObject.transform.InverseTransformPoint(new Vector3(platformCenter.x, platformCenter.y, cCenter));
                c.size = new Vector3(1, platformCollider.size.y, cSize / platformCollider.transform.localScale.z);
            }

            BoxCollider d = this.gameObject.AddComponent<BoxCollider>();
            if (platformCenter.x + platformCollider.size.x / 2 >= corner4.x && platformCenter.x - platformCollider.size.x / 2 <= corner4.x && platformCenter.z + platformCollider.size.z / 2 >= corner4.z && platformCenter.z - platformCollider.size.z / 2 <= corner4.z)
            {
            }
            else
            {
                float dSize = Mathf.Abs(corner4.z - (d.bounds.size.z / 2 + platformCenter.z));
                float dCenter = corner4.z - (dSize / 2);
                d.center = this.gameObject.transform.InverseTransformPoint(new Vector3(platformCenter.x, platformCenter.y, dCenter));
                d.size = new Vector3(1, platformCollider.size.y, dSize / platformCollider.transform.localScale.z);
            }

        }
    }

    public void DestroyHiddenColliders()
    {
        // DestroyImmediate removes the components at once. With Destroy, which waits until the end
        // of the frame, CreateCollider's GetComponent right after would still find an old
        // collider.
        allBoxColliders = GetComponents<BoxCollider>();
        for (int i = allBoxColliders.Length - 1; i >= 0; i--)
        {
            DestroyImmediate(allBoxColliders[i]);
        }
        // Leaves exactly one collider, at index 0, as the platform's base.
        this.gameObject.AddComponent<BoxCollider>();
    }


}
