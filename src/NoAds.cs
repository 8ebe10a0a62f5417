/// <summary>
/// Ad provider that shows nothing: both play calls at once broadcast OnRewarded with the key and
/// close the loading screen, granting the reward immediately.
/// </summary>
public class NoAds : IAds
{
    public void LoadRewardAds(string key)
    {

    }

    public void PlayRewardAds(string key)
    {
        EventManager.Broadcast(EventType.OnRewarded,key);
        UIMgr.Instance.CloseLoading();
    }

    public void PlayAds(string key)
    {
        EventManager.Broadcast(EventType.OnRewarded,key);
        UIMgr.Instance.CloseLoading();
    }

    public void Init()
    {

    }
}
