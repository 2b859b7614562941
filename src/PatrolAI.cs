/*
 * Moves this object between the MoveSpots transforms at Speed units per second. Either it wraps
 * from the last spot back to the first, or, with PingPong, it reverses at each end.
 */
using UnityEngine;

public class PatrolAI : MonoBehaviour
{
    public bool PingPong = true;
    public float Speed;
    public Transform[] MoveSpots;
    public int StartingSpot;
    private int nextSpot;
    private bool endReached;

    // Start is called before the first frame update
    void Start()
    {
        // Movement starts toward the spot after StartingSpot.
        nextSpot = StartingSpot + 1;
    }

    void FixedUpdate()
    {
        transform.position = Vector2.MoveTowards(transform.position, MoveSpots[nextSpot].position, Speed * Time.deltaTime);

        // Getting within 0.1 units of a spot counts as arriving.
        if (Vector2.Distance(transform.position, MoveSpots[nextSpot].position) < 0.1)
        {
            // With three spots and PingPong on, the order is 1, 2, then back through 1 to 0 and
            // forward again. With PingPong off, it goes 1, 2, 0, 1 and so on.
            if (nextSpot == MoveSpots.Length - 1)
                endReached = true;
            if (nextSpot == 0)
                endReached = false;
            if(PingPong && endReached)
                nextSpot--;
            else
                nextSpot = (nextSpot + 1) % MoveSpots.Length;
        }
    }
}
