/*
 * Destroys its GameObject DestoryTime seconds (five by default) after Start begins, using a
 * coroutine Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoDestory : MonoBehaviour
{
    public int DestoryTime = 5;
    IEnumerator Start()
    {
        yield return new WaitForSeconds(DestoryTime);
        Object.Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
