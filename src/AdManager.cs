/*
 * Plays a rewarded ad from the Unity Ads placement "rewardedVideo" and turns the outcome into one
 * of three inspector-wired UnityEvents. It also forwards cog grants to the game data singleton, so
 * an OnSuccess listener can call addCogs to pay the reward.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;

public class AdManager : MonoBehaviour {
    public void addCogs(int amount)
    {
        GameDataManager.INSTANCE.addCogs(amount);
    }

    public void ShowRewardedAd()
    {
        // When the placement is not ready, nothing is shown, nothing is logged to analytics and no
        // event is raised, so listeners hear nothing in that case.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            Debug.Log("Showing Ad");

            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;

            Advertisement.Show("rewardedVideo", options);

            // The watch is logged as soon as Show is requested, before the result callback runs,
            // so skipped and failed ads are counted too.
            if (UnityAnalyticsManager.ins != null)
            {
                UnityAnalyticsManager.ins.UserActionLog(UnityAnalyticsManager.UserActionEnum.AdsWatch);
            }
        }
        else
        {
            Debug.Log("Ad not ready :(");
        }
    }

    public UnityEvent OnSuccess;
    public UnityEvent OnSkip;
    public UnityEvent OnFailed;

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
            
                Debug.Log("The ad was successfully shown.");
                OnSuccess.Invoke();
                break;
            case ShowResult.Skipped:

                Debug.Log("The ad was skipped before reaching the end.");
                OnSkip.Invoke();
                break;
            case ShowResult.Failed:

                Debug.LogError("The ad failed to be shown.");
                OnFailed.Invoke();
                break;
        }
    }
}
