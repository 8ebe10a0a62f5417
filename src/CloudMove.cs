/*
 * Moves the cloud along world +z at a random speed picked once. Past z 70 it jumps back to z -50,
 * so the cloud loops forever.
 */
using UnityEngine;

public class CloudMove : MonoBehaviour
{

    float Speed;
    // Start is called before the first frame update
    void Start()
    {
        // The integer overload excludes the maximum, so the speed is 2, 3 or 4 units per second.
        Speed = Random.Range(2,5);
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += new Vector3(0, 0, Speed* Time.deltaTime);
        if (transform.position.z > 70)
        {
            transform.position =new Vector3(transform.position.x, transform.position.y, -50);
        }
    }
}
