/*
 * Enums of the people and cars on the roads. TurnType is the move a MoveRoadObj makes at the end
 * of a tile; MoveRoadEnum is the side of the road it walks on.
 */
public enum TurnType
{
    forward,
    TurnLeft,
    TurnRight,
    Back,
}

public enum MoveRoadEnum
{
    left,
    right,
}
