using UnityEngine;

/// <summary>
/// Steers one ship by flocking rules. Neighbours are found with a physics overlap and cached for
/// TimeBetweenNeighbourUpdates seconds, then FlockPoint is rebuilt from that cache each call.
/// </summary>
public class FlockingBehaviour : MonoBehaviour
{
    public Collider2D[] AllNeighbours;
    public Rigidbody2D[] AllNeighboursRB;
    public int FriendLayerMask;
    public float Allignment;
    public float Cohesion;
    public float Separation;
    public int NumberOfNeighbours;
    public static int MaxNeighbours = 5;
    public static float TimeBetweenNeighbourUpdates = 1f;

    public Vector2 FlockPoint = new Vector2();

    public Transform Tr;
    public Rigidbody2D Rb;

    private int alignCount;
    private int cohesionCount;
    private int separationCount;
    private Vector2 vA = new Vector2();
    private Vector2 vC = new Vector2();
    private Vector2 vS = new Vector2();
    private Vector3 v3Temp = new Vector3();
    private Vector2 v2Temp = new Vector2();
    private float distToNeigh;

    private float lastNeighbourUpdate;

    private void Start()
    {
        // Both arrays are sized once so the overlap query never allocates. It returns at most
        // MaxNeighbours hits, so any extra nearby ships are ignored.
        AllNeighbours = new Collider2D[MaxNeighbours];
        AllNeighboursRB = new Rigidbody2D[MaxNeighbours];
        Tr = gameObject.transform;
        Rb = gameObject.GetComponent<Rigidbody2D>();
        // Zero makes the first UpdateNeighbours call after one second of game time run the query;
        // until then NumberOfNeighbours stays 0 and FlockPoint is just the ship's own position.
        lastNeighbourUpdate = 0f;
    }

    /// <summary>
    /// Cohesion is used twice: as the world radius of the neighbour search and as a
    /// squared-distance threshold in UpdateFlockPoint. Separation is also compared against a
    /// squared distance.
    /// </summary>
    public void SetUpFlocking(int friendLM, float allignment,float cohesion, float separation)
    {
        FriendLayerMask = friendLM;
        Allignment = allignment;
        Cohesion = cohesion;
        Separation = separation;
    }

    public void UpdateNeighbours()
    {
        //Update periodically
        if (Time.time - lastNeighbourUpdate > TimeBetweenNeighbourUpdates)
        {
            //This is a garbage-free method of getting the neighbours,
            //Adding the new neighbours into the current
            //array, and setting the number of neighbours to NumberOfNeighbours
            NumberOfNeighbours = Physics2D.OverlapCircleNonAlloc(Tr.position, Cohesion, AllNeighbours, FriendLayerMask);

            // Only the first NumberOfNeighbours entries are refreshed; later slots keep stale
            // references from an earlier query and must not be read.
            for(int i = 0; i < NumberOfNeighbours; i++)
            {
                AllNeighboursRB[i] = AllNeighbours[i].gameObject.GetComponent<Rigidbody2D>();
            }

            //Update lastNeighbourUpdate to be the current time
            lastNeighbourUpdate = Time.time;
        }

    }

    public void UpdateFlockPoint()
    {
        //Reset allignment, cohesion, and separation
        vA.x = 0;
        vA.y = 0;
        alignCount = 0;

        vC.x = 0;
        vC.y = 0;
        cohesionCount = 0;

        vS.x = 0;
        vS.y = 0;
        separationCount = 0;


        //Then, using all its neighbours, calculates the flock behaviour
        //This is 3 combined algorithms, called Allignment, Cohesion and Separation
        //Each one uses the neighbours centres, and applies a force to itself/neighbours
        //to keep the dornes in a nice shpae together
        for (int i = 0; i < NumberOfNeighbours; i++)
        {
            // The overlap usually includes this ship's own collider, since it matches the friend
            // mask, so it is skipped here.
            if (!ReferenceEquals(gameObject, AllNeighbours[i].gameObject))
            {
                //Then, if its not itself, updates allignment, cohesion and separation
                //to reflect the centres of all its neighbours
                v2Temp.x = AllNeighboursRB[i].position.x - Rb.position.x;
                v2Temp.y = AllNeighboursRB[i].position.y - Rb.position.y;
                // Squared distance avoids a square root, so Separation and Cohesion act as squared
                // radii. For example, Separation 4 means neighbours closer than 2 units.
                distToNeigh = v2Temp.sqrMagnitude;

                //If separation, move backwards
                if (distToNeigh < Separation)
                {
                    vS.x += v2Temp.x;
                    vS.y += v2Temp.y;

                    separationCount += 1;
                }


                //Allignment updates every time, so just doe it!
                v3Temp = Quaternion.AngleAxis(AllNeighboursRB[i].rotation, Vector3.forward) * Vector3.right;
                vA.x += v3Temp.x;
                vA.y += v3Temp.y;
                alignCount += 1;

                //Cohesion if its within Cohesion range
                if (distToNeigh < Cohesion)
                {
                    // Cohesion sums the offsets to the neighbours, so the normalised result
                    // points from this ship toward the neighbours' centre.
                    vC.x += v2Temp.x;
                    vC.y += v2Temp.y;

                    cohesionCount += 1;
                }

            }


        }

        // FlockPoint starts at the ship and each active rule adds at most one unit, so it lies
        // within 3 units of the ship.
        FlockPoint.x = Rb.position.x;
        FlockPoint.y = Rb.position.y;

        
        //Calculate final allignemnt, cohesion and seperation
        if (alignCount > 0)
        {
            vA.x /= alignCount;
            vA.y /= alignCount;

            // Normalize leaves a zero vector unchanged, so headings that cancel out add nothing.
            vA.Normalize();

            FlockPoint.x += vA.x;
            FlockPoint.y += vA.y;
        }

        if (cohesionCount > 0)
        {
            vC.x /= cohesionCount;
            vC.y /= cohesionCount;

            vC.Normalize();


            FlockPoint.x += vC.x;
            FlockPoint.y += vC.y;
        }

        if (separationCount > 0)
        {
            // Dividing by a negative count flips the summed offsets, so the push points away from
            // close neighbours.
            vS.x /= (-1 * separationCount);
            vS.y /= (-1 * separationCount);

            vS.Normalize();

            FlockPoint.x += vS.x;
            FlockPoint.y += vS.y;
        }

    }
}
