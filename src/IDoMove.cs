/*
 * An icon that MainUI sends flying to a HUD target (the money text or the warehouse button).
 */
using UnityEngine;

public interface IDoMove
{
    void DoMove(Vector3 target);
}
