/*
 * Spins imgrotater about its z axis at 50 degrees per second, independent of frame rate.
 */
using UnityEngine;

public class ImageRotater : MonoBehaviour
{
    public Transform imgrotater;
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        imgrotater.transform.Rotate(Vector3.forward * Time.deltaTime * 50);
      
	}
}
