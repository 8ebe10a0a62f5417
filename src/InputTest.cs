/*
 * Holds a guide step number set in the Inspector; Start does nothing.
 */
using UnityEngine;

public class InputTest : MonoBehaviour
{
    public int guideStep = 1;
    void Start () {

	}
}
