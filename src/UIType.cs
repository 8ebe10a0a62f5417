/*
 * UIType names each view UIMgr opens: the number is the view's Id in the UIData table, which gives
 * its UILevel, and the name is the view's file under Prefabs/UI/. 0 is left unused, so a view whose
 * mUiType was never set does not pass for a real one. OpenUIMsgType tells an opened view what its
 * param holds.
 */
public enum UIType
{
    MainUI = 1,
    LoginView = 2,
    UiTalking = 3,
    GameOneView = 4,
    BuildingPanel = 5,
    RoadPanel = 6,
    BuildingUpgradePanel = 7,
    GeneratingPanel = 8,
    VideoPlayerPanel = 9,
    GarbageSortPanel = 10,
    WarehousePanel = 11,
    MarketPanel = 12,
    LevelPanel = 13,
    GrowImage = 14,
    SetPanel = 15,
    EverydayPanel = 16,
    EverydayTask = 17,
}

public enum OpenUIMsgType
{
    None,
    // param is the GarbageDump to sort
    TargetGarbageDump,
    // param is the Building to upgrade with money
    UpgradeBuildingCostMoney,
}
