/*
 * Spins its transform about the local z axis at degree degrees per second, independent of frame
 * rate.
 */
using UnityEngine;

public class rotation : MonoBehaviour {
    public int degree = 90;
	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {
        transform.Rotate(Vector3.forward * Time.deltaTime * degree);
    }
}
