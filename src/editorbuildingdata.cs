/*
 * Holds a building ID and level; the object deactivates itself on Awake.
 */
using UnityEngine;

public class editorbuildingdata : MonoBehaviour
{
    public int BuildingID;
    public int Level;
    private void Awake()
    {
        gameObject.SetActive(false);
    }
}
