/// <summary>
/// Ad application id and ad unit ids, used as the keys for AdsManager's load and play calls and
/// sent back with OnRewarded.
/// </summary>
public class AdsIDS
{
    public static string appid = "YOUR_ADS_APP_ID";

    public const string AddCountRewardID = "YOUR_ADD_COUNT_REWARD_AD_ID";

    public const string AddWearhouseCountRewardID = "YOUR_ADD_WAREHOUSE_COUNT_REWARD_AD_ID";

    public const string AddMarketRefreshRewardID = "YOUR_ADD_MARKET_REFRESH_REWARD_AD_ID";

    public const string AddTask1RewardID = "YOUR_ADD_TASK_REWARD_AD_ID";

    public const string AddTask2RewardID = "YOUR_ADD_TASK_REWARD_AD_ID";

    public const string GarbageSortID = "YOUR_GARBAGE_SORT_AD_ID";
}
