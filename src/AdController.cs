/*
 * Starts Unity Ads on load and, when ShowAd is called at game over, plays the "video" placement
 * while game time is frozen, restoring the earlier time scale once the ad stops showing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdController : MonoBehaviour
{
    [SerializeField] string gameID;

    private void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            gameID = "YOUR_ANDROID_GAME_ID";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            gameID = "YOUR_IOS_GAME_ID";
        }
        else
        {
            // Platforms other than iOS use the Android ID.
            gameID = "YOUR_ANDROID_GAME_ID";
        }

        // Call Advertisement.Initialize with the required parameters
        Advertisement.Initialize(gameID, true);
    }

    public void ShowAd()
    {
        // The pause coroutine starts even when no ad is ready, and then restores the time scale
        // one frame later.
        StartCoroutine(WaitForAd());

        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;

        if (Advertisement.IsReady())
        {
            Advertisement.Show("video", options);
        }
    }

    private void AdCallbackhandler(ShowResult result)
    {
        // Each outcome is only logged.
        print(result);

        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");
                break;

            case ShowResult.Skipped:
                Debug.Log("Ad skipped. Son, I am dissapointed in you");
                break;

            case ShowResult.Failed:
                Debug.Log("I swear this has never happened to me before");
                break;
        }
    }

    private IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        // isShowing is first checked one frame after time is frozen.
        yield return null;
        while (Advertisement.isShowing)
        {
            yield return null;
        }

        Time.timeScale = currentTimeScale;
    }
}
