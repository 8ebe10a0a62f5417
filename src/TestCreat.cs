/*
 * Test setup that builds a 10×10 grid of CubePrefab copies at integer x and z with y 0 under
 * CubeParent, then prints this object's child count every frame.
 */
using UnityEngine;

public class TestCreat : MonoBehaviour
{
    public GameObject CubePrefab;

    public Transform CubeParent;
    void Start()
    {
        for (int i = 0; i < 10; i++)
        {
            for (int j= 0; j < 10; j++)
            {
                GameObject go = Instantiate(CubePrefab, new Vector3(i,0, j), Quaternion.identity);
                go.transform.SetParent(CubeParent);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        print(transform.childCount);
    }
}
