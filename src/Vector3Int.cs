/*
 * Plain mutable holder for three integer coordinates, with no behaviour.
 */
using UnityEngine;

public class Vector3Int 
{
    public int x;
    public int y;
    public int z;
   
}
