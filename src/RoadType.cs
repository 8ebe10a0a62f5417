/*
 * Enums of the road tiles. RoadType is the saved shape of a tile, worked out from its neighbours;
 * it starts at 1 because a new RoadData (0) has no shape yet, and Road.Init must see a change when
 * it sets Horizontal so that the model loads. RoadState is the look of a placed tile, 0 (Normal)
 * being a tile loaded from the save. BuildingRoadsType is the direction RoadPanel locks a drawn
 * stretch to once the second tile is known.
 */
public enum RoadType
{
    Horizontal = 1,
    Vertical,
    LeftUp,
    RightUp,
    UpLeft,
    UpRight,
    TCrossUp,
    TCrossDown,
    TCrossLeft,
    TCrossRight,
    Cross,
}

public enum RoadState
{
    Normal,
    Building,
    Delete,
}

public enum BuildingRoadsType
{
    None,
    Horizontal,
    Vertical,
}
