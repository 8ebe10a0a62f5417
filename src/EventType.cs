/*
 * Names the messages EventManager carries between the game's objects. Each value is only a key
 * for the listeners and the broadcasts, never saved or counted, so the order carries no meaning.
 * It stands in the global namespace, where it wins over UnityEngine's own EventType.
 */
public enum EventType
{
    // messages and popups
    ShowTextContent,
    OpenNoticePanel,
    UpdateUserIDDataRespone,
    Logout,

    // camera and screen positions
    CameraYAxisTypeChange,
    UpdateUIPos,
    UpdateUIScale,
    UpdateHandPos,

    // tutorial
    Guide,
    AddGuideStep,
    ResetTalkPanel,
    OnClickBaoXiang,
    BaoXiangAnimation,

    // scene start
    SceneInitComplete,

    // money, garbage and level
    AddMoney,
    UpdateMoney,
    AddMoneyItem,
    AddGarbage,
    ShowAddGarbage,
    UpdateGarbageText,
    UpdateBackPackMax,
    UpgradeLevel,
    MoveToMoney,
    MoveToWareHouse,

    // garbage dumps and the mountain
    CreateGarbageDumpIcon,
    CreateGarbageMountainGarbage,
    FinishGarbageDump,

    // buildings, placing and production
    CreateBuilding,
    UpdateBuilding,
    AddBuildingIcon,
    UpdateBuildingPanel,
    CloseBuildingPanel,
    ModifyPos,
    HideIcon,
    DropPanelCanSetBuilding,
    DropPanelSetPos,
    AddProductItem,
    ShowGenerateItem,

    // ads and daily tasks
    OnRewarded,
    ADsLookCount,
    CheckFinishAllTask,
}
