/*
 * Hands each obstacle that stands over this object's square footprint the corners of that
 * footprint. Awake builds the corners around this object's position, tests every Obstacle-tagged
 * object against an enlarged copy of the square, and for each one inside calls SetCorners with the
 * unenlarged corners, then CreateCollider.
 */
using UnityEngine;

public class CenterBlock : MonoBehaviour
{
    public Vector3 corner1 = new Vector3(-7f, 0, -7f);
    public Vector3 corner2 = new Vector3(7f, 0, -7f);
    public Vector3 corner3 = new Vector3(7f, 0, 7f);
    public Vector3 corner4 = new Vector3(-7f, 0, 7f);
    /// <summary>
    /// Scales the corner offsets for the containment test only; at 1.5 the default ±7 square is
    /// tested as ±10.5.
    /// </summary>
    public float obstacleDetectionFlexibility = 1.5f;

    private void Awake()
    {
        GameObject[] obs = GameObject.FindGameObjectsWithTag("Obstacle");

        Vector3 modCorner1 = new Vector3(transform.position.x + corner1.x, 0, transform.position.z + corner1.z);
        Vector3 modCorner2 = new Vector3(transform.position.x + corner2.x, 0, transform.position.z + corner2.z);
        Vector3 modCorner3 = new Vector3(transform.position.x + corner3.x, 0, transform.position.z + corner3.z);
        Vector3 modCorner4 = new Vector3(transform.position.x + corner4.x, 0, transform.position.z + corner4.z);

        Vector3 modCorner1Scale = new Vector3(transform.position.x + corner1.x * obstacleDetectionFlexibility, 0,
            transform.position.z + corner1.z * obstacleDetectionFlexibility);
        Vector3 modCorner2Scale = new Vector3(transform.position.x + corner2.x * obstacleDetectionFlexibility, 0,
            transform.position.z + corner2.z * obstacleDetectionFlexibility);
        Vector3 modCorner3Scale = new Vector3(transform.position.x + corner3.x * obstacleDetectionFlexibility, 0,
            transform.position.z + corner3.z * obstacleDetectionFlexibility);
        Vector3 modCorner4Scale = new Vector3(transform.position.x + corner4.x * obstacleDetectionFlexibility, 0,
            transform.position.z + corner4.z * obstacleDetectionFlexibility);

        Vector3 c1To2 = modCorner2Scale - modCorner1Scale;
        Vector3 c2To3 = modCorner3Scale - modCorner2Scale;
        Vector3 c3To4 = modCorner4Scale - modCorner3Scale;
        Vector3 c4To1 = modCorner1Scale - modCorner4Scale;

        for (int i = 0; i < obs.Length; i++)
        {
            Vector3 c1ToObstacle = obs[i].transform.position - modCorner1Scale;
            Vector3 c2ToObstacle = obs[i].transform.position - modCorner2Scale;
            Vector3 c3ToObstacle = obs[i].transform.position - modCorner3Scale;
            Vector3 c4ToObstacle = obs[i].transform.position - modCorner4Scale;

            // Only Y is read, which depends on X and Z alone, so obstacle height never matters;
            // its sign tells which side of the edge the obstacle lies on.
            Vector3 crossC1 = Vector3.Cross(c1To2.normalized, c1ToObstacle.normalized);
            Vector3 crossC2 = Vector3.Cross(c2To3.normalized, c2ToObstacle.normalized);
            Vector3 crossC3 = Vector3.Cross(c3To4.normalized, c3ToObstacle.normalized);
            Vector3 crossC4 = Vector3.Cross(c4To1.normalized, c4ToObstacle.normalized);

            // All four at or below zero means inside or on the enlarged square: with this object
            // at the origin, an obstacle at (9, 5, 3) passes, while one at (12, 0, 0) gives +1.5
            // against the corner 2 to 3 edge and is skipped.
            if (crossC1.y <= 0 && crossC2.y <= 0 && crossC3.y <= 0 && crossC4.y <= 0)
            {
                Obstacle obstacle = obs[i].GetComponent<Obstacle>();
                if (obstacle)
                {
                    obstacle.SetCorners(modCorner1, modCorner2, modCorner3, modCorner4);
                    obstacle.CreateCollider();
                }
            }
        }
    } 
}
