/*
 * An ad provider as AdsManager drives it: Init once, load and play a reward video by ad id, and
 * play an ad that needs no reward. A finished reward is broadcast as OnRewarded with the id.
 */
public interface IAds
{
    void Init();
    void LoadRewardAds(string key);
    void PlayRewardAds(string key);
    void PlayAds(string key);
}
