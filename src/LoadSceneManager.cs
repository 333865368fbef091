/*
 * Works as a loading screen. LoadScene stores the target name in a static field and switches to
 * the "LoadScene" scene, where this component's Start runs LoadLevelRoutine. The routine fades a
 * black image out over one second and loads the target asynchronously with activation held back,
 * while the slider eases toward the load progress. It then fills the bar, waits half a second,
 * fades back to black and only then lets the new scene activate.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LoadSceneManager : MonoBehaviour {
    public static string levelToLoad = "Main_ShadowTree";

    public Slider progressBar;
    public Image blackFade;

    void Awake() {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    void Start() {
        StartCoroutine(LoadLevelRoutine());
    }

    /// <summary>
    /// The static field survives the scene switch, so it must be set before the loading scene
    /// starts.
    /// </summary>
    public static void LoadScene(string levelToLoad) {
        LoadSceneManager.levelToLoad = levelToLoad;
        Application.LoadLevel("LoadScene");
    }

    IEnumerator LoadLevelRoutine() {
        float lerpHelper = 0.0f;

        while (lerpHelper < 1.0f) {
            lerpHelper += Time.deltaTime / 1.0f;
            blackFade.color = Color.Lerp(Color.black, Color.clear, lerpHelper);
            yield return null;
        }

        AsyncOperation loadingLevel = Application.LoadLevelAsync(levelToLoad);
        loadingLevel.allowSceneActivation = false;

        // With allowSceneActivation false, Unity's reported progress stops at 0.9, so the loop
        // waits for 0.89 rather than 1; each frame closes a share of the remaining gap.
        while (progressBar.value < 0.89f) {
            print(loadingLevel.progress);
            progressBar.value = Mathf.Lerp(progressBar.value, loadingLevel.progress, Time.deltaTime * 5);

            yield return null;
        }

        progressBar.value = 1.0f;
        yield return new WaitForSeconds(0.5f);

        lerpHelper = 0.0f;

        while (lerpHelper < 1.0f) {
            lerpHelper += Time.deltaTime / 1.0f;
            blackFade.color = Color.Lerp(Color.clear, Color.black, lerpHelper);
            yield return null;
        }

        loadingLevel.allowSceneActivation = true;
    }
}
