/*
 * Enums of the buildings. BuildingState is saved with each placed building and picks its icon;
 * 0 (None) is a building with nothing to show, what a BuildingPosData starts as and what a saved
 * one without the field reads back as, so ReCalCurBuildingState works it out. BuildingType is the
 * building table's BuildingType column: 1 factories, which produce, and 2 public buildings, the
 * numbers MainUI hands BuildingPanel. BuildingUIType is the panel that currently owns the
 * buildings' input, none when no panel does.
 */
public enum BuildingState
{
    None,
    Creating,
    UnRoad,
    Guide,
    CanUpgrade,
    UnGenrating,
    Genrating,
    GenrateComplete,
}

public enum BuildingType
{
    Factory = 1,
    PublicBuilding = 2,
}

public enum BuildingUIType
{
    none,
    ModifyPos,
    Generation,
    Upgrade,
    CreateRoad,
}
