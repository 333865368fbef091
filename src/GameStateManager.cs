using UnityEngine;

public class GameStateManager : MonoBehaviour {
    #region Singleton Design Pattern
    /// We use a Singleton so that we never have more than one GameStateManager GameObject.  Otherwise, this
    /// 'Persistent' game object would keep generating copies of itself.
    public static GameStateManager instance {
        get;
        private set;
    }

    void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            // Unlike the other singletons, this returns early so the duplicate is never marked
            // persistent.
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
    #endregion

    /// <summary>
    /// Only these private methods change the flag, and nothing in this class reads it.
    /// </summary>
    private bool gameCompleted;
    private void completeGame() {
        gameCompleted = true;
    }

    private void resetGame() {
        gameCompleted = false;
    }
}
