/*
 * Checks the service wrappers: leaderboard sign-in and score loading, rewarded-ad outcomes, and
 * managers that survive a level load, including analytics logging and audio fades. The SceneTest
 * constructor clears GameCenterManager's static sign-in flag, so every test signs in from scratch.
 * Ad outcomes are primed with Advertisement.Prepare before each ShowRewardedAd. Console output is
 * captured with the inherited Log helper to check analytics lines.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : SceneTest {
    [Fact]
    public void J20_Leaderboards() {
        GameCenterManager center = Add<GameCenterManager>("center");
        center.debugText = Add<Text>();
        string signedIn = null;
        center.OnAuthenticatedSuccess.AddListener(name => signedIn = name);
        // Saving a score while signed out is expected to trigger sign-in first. The success event
        // then carries the local user's name.
        center.SaveScore(500);
        Host.Frame();
        Assert.Equal(Social.localUser.userName, signedIn);
        Assert.True(center.connectedToGC);
        Assert.Equal("Auth Success. Name: " + signedIn, center.debugText.text);

        HighscoreLoader loader = Add<HighscoreLoader>("highscores");
        Text[] texts = { loader.score1 = Add<Text>(), loader.score2 = Add<Text>(), loader.score3 = Add<Text>(), loader.score4 = Add<Text>(), loader.score5 = Add<Text>() };
        loader.getHighScores();
        // A load straight after the first save is not expected to show 500 yet. The test waits 2.1
        // s before saving more.
        Assert.NotEqual("500", texts[0].text);
        Host.Run(2.1f);
        foreach (long score in new long[] { 300, 900, 100, 700, 800 }) {
            center.SaveScore(score);
        }
        center.ShowLeaderboard();
        loader.getHighScores();
        // Six scores were saved, and the five slots show the top five in descending order, so 100
        // is dropped.
        Assert.Equal(new[] { "900", "800", "700", "500", "300" }, System.Array.ConvertAll(texts, t => t.text));
    }

    [Fact]
    public void J21_RewardedAds() {
        GameDataManager.makeInstance();
        AdManager ads = Add<AdManager>("ads");
        ads.OnSuccess.AddListener(() => ads.addCogs(50));
        Advertisement.Prepare("rewardedVideo", ShowResult.Finished);
        ads.ShowRewardedAd();
        Assert.Equal(50, GameDataManager.INSTANCE.checkCurrency());
        // Only one result was primed, so a second show is expected to add no more cogs.
        ads.ShowRewardedAd();
        Assert.Equal(50, GameDataManager.INSTANCE.checkCurrency());
    }

    [Fact]
    public void Ads_SkippedAndFailedRaiseTheirOwnEvents() {
        AdManager ads = Add<AdManager>("ads");
        string raised = "";
        ads.OnSuccess.AddListener(() => raised += "success ");
        ads.OnSkip.AddListener(() => raised += "skip ");
        ads.OnFailed.AddListener(() => raised += "failed ");
        Advertisement.Prepare("rewardedVideo", ShowResult.Skipped);
        ads.ShowRewardedAd();
        Advertisement.Prepare("rewardedVideo", ShowResult.Failed);
        ads.ShowRewardedAd();
        // A skip and a failure each raise only their own event, and success never fires.
        Assert.Equal("skip failed ", raised);
    }

    [Fact]
    public void J26_PersistentManagers() {
        GameStateManager state = Add<GameStateManager>("state");
        UnityAnalyticsManager analytics = Add<UnityAnalyticsManager>("analytics");
        Application.LoadLevel("Next");
        Host.Frame();
        // Copies created after the level load are expected to be destroyed, while the statics keep
        // pointing at the originals.
        GameStateManager copy = Add<GameStateManager>("state");
        Add<UnityAnalyticsManager>("analytics");
        Host.Frame();
        Assert.True(state != null);
        Assert.True(copy == null);
        Assert.Same(state, GameStateManager.instance);
        Assert.True(analytics != null);
        Assert.Same(analytics, UnityAnalyticsManager.ins);

        string log = Log(() => {
            Round();
            Advertisement.Prepare("rewardedVideo", ShowResult.Finished);
            Add<AdManager>().ShowRewardedAd();
        });
        Assert.Contains("Analytics: GameStart cardboard=False", log);
        Assert.Contains("Analytics: UserAction action=AdsWatch", log);

        AudioManager audio = AudioManager.instance;
        AudioClip theme = new AudioClip(), alarm = new AudioClip();
        audio.play(theme, "bg1", true);
        audio.play(alarm, "bg2", false);
        // bg1 is expected on the manager's first AudioSource, which GetComponent returns.
        AudioSource bg1 = audio.GetComponent<AudioSource>();
        Assert.Same(theme, bg1.clip);
        Assert.True(bg1.isPlaying && bg1.loop);
        bool faded = false;
        // The clip is swapped at once. The volume then rises toward 0.5 over one second, so
        // halfway it is near 0.25 and the callback fires only once the fade is done.
        audio.fadeTo(alarm, "bg1", 0.5f, 1, false, () => faded = true);
        Assert.Same(alarm, bg1.clip);
        Host.Run(0.5f);
        Assert.InRange(bg1.volume, 0.2f, 0.3f);
        Assert.False(faded);
        Host.Run(0.6f);
        Assert.Equal(0.5f, bg1.volume);
        Assert.True(faded);
    }
}
