/*
 * Sends the game's custom analytics events through a singleton: the first instance to Awake
 * becomes ins and is kept across scene loads, while any later one destroys its own GameObject.
 * Each log method sends one named event, with enum values sent as their names.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

/// <summary>
/// Sends the game's analytics events. The first instance persists through scene loads.
/// </summary>
public class UnityAnalyticsManager : MonoBehaviour {
    public static UnityAnalyticsManager ins { get; private set; }

    public enum UserStoreEnum { EquippedItem, PurchaseSuccess, PurchaseFailed }
    public enum UserActionEnum { AdsWatch }

    void Awake() {
        if (ins == null) {
            ins = this;
        } else {
            Destroy(gameObject);
            // The duplicate returns before DontDestroyOnLoad, so only the first instance outlives
            // a scene load.
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    public void GameStart(bool cardboard) {
        Analytics.CustomEvent("GameStart", new Dictionary<string, object> { { "cardboard", cardboard } });
    }

    public void UserStoreLog(string item, UserStoreEnum action) {
        Analytics.CustomEvent("UserStore", new Dictionary<string, object> { { "item", item }, { "action", action.ToString() } });
    }

    public void UserActionLog(UserActionEnum action) {
        Analytics.CustomEvent("UserAction", new Dictionary<string, object> { { "action", action.ToString() } });
    }
}
