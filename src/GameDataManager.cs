/*
 * Keeps the player's progress in one persistent component backed by PlayerPrefs: cog currency,
 * unlocked and equipped weapons and bot skins, plus an in-memory catalog of purchasable items. The
 * first instance to Awake, or the one makeInstance creates, becomes INSTANCE. makeInstance reads
 * the saved unlock and equip strings into a Data object; Awake then builds the unlock dictionaries
 * from those semicolon-separated strings, re-applies the equipped weapon and skin, and loads
 * currency. Most methods read and write INSTANCE.savedData rather than their own copy, so calls
 * through any reference act on that shared state. Unlocks live twice, as a persisted string and as
 * a lookup dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

///This class is designed to hold all the data states and relevant information used to track level progression, unlocked points, and revisit saved items.  It is designed to persist between
///scenes, but must also be capable of functioning standalone.  
/// 
///The first GameDataManager to wake becomes the Singleton instance, and loads the saved data from the player preferences.  This is basically a private,
///persistent database with a unique entry.
/// 
///This object can be instantiated without issue.  This object is also a Monobehaviour, since we want to be able to easily transfer the correct data
///between the scenes, as many objects will need to interact with GameData.
public class GameDataManager : MonoBehaviour {
    ///We use a Singleton for the actual game instance of this Object, so that it persists through scene loads.  This controls the 'master' object.
    public static GameDataManager INSTANCE { get; private set; }

    /// <summary>
    /// The GameObject carrying the live instance; makeInstance creates one named
    /// "gDATA_PERSIST_INST" only when none is set, and Awake points it at its own GameObject.
    /// </summary>
    private static GameObject GAMEDATA_INST;

    private bool initialized = false;

    /// <summary>
    /// Library entries are matched against saved names with case-sensitive Equals, so saved names
    /// must match exactly; the stored defaults are "default" for weapons but "Default" for skins.
    /// </summary>
    public List<PlayerWeapon> weaponLibrary;
    public List<BotSkinSet> skinLibrary;
    public List<CogPackage> cogPackageLibrary;

    public GameObject[] explosionList;

    [HideInInspector]
    public bool newGame = true;
    /// <summary>
    /// Holds the live values; getData returns this same object, so changes made through that
    /// reference change the manager's state.
    /// </summary>
    private Data savedData;

    /// <summary>
    /// Lookup sets for unlocked names, built from the semicolon lists; each stored value is true
    /// and only the key is checked.
    /// </summary>
    private Dictionary<string, bool> weaponUnlockDictionary = new Dictionary<string, bool>();
    private Dictionary<string, bool> skinUnlockDictionary = new Dictionary<string, bool>();

    public List<ItemEntry> itemCatalog = new List<ItemEntry>();
    public List<string> itemIDCatalog = new List<string>();

    #region Internal Data Classes
    /// <summary>
    /// Numeric stats start at -1 until saveGameData writes them; the unlock fields are
    /// semicolon-separated name lists such as "default;Laser".
    /// </summary>
    public class Data {
        public int currency = 0;

        public int path = -1;

        public int baseScore = -1;
        public int targetsEliminated = -1;

        public float timeRemaining = -1;
        public float healthRemaining = -1;

        public string unlockedBotSkins = string.Empty;
        public string unlockedWeapons = string.Empty;
        public string equippedBotSkin = string.Empty;
        public string equippedWeapon = string.Empty;

    }

    [System.Serializable]
    public class PurchasableItem {
    }

    [System.Serializable]
    public class CogPackage : PurchasableItem
    {
        public string packageName;
    }

    [System.Serializable]
    public class PlayerWeapon : PurchasableItem {
        public string name;
        public WeaponManager weaponManager;
    }

    [System.Serializable]
    public class BotSkinSet : PurchasableItem {
        public string skinName;
        public BotSkin[] botSkinSet;
    }

    [System.Serializable]
    public class BotSkin {
        public Material matReplacement;
        public DroneController targetBot;

        public AudioClip blasterSound;
        public AudioClip botDodgeSound;
        public AudioClip botAmbientSounds;

        public GameObject blasterPrefab;
        public GameObject blasterProjectilePrefab;
    }

    [System.Serializable]
    public class ItemEntry {
        /// <summary>
        /// item is set only here, tying each entry to the library object it describes.
        /// </summary>
        public ItemEntry(PurchasableItem i) {
            item = i;
        }

        public PurchasableItem item { get; private set; } //What item is contained within the entry

        public string itemIdentifier;
        public string itemDisplayName;

        public ItemType itemType; //What the player will receive

        public string description;
        public string value;

        public Currency moneyType;

        /// <summary>
        /// ItemType is what is granted and Currency what is paid, so a cog package has type COGS
        /// but is bought with MONEY.
        /// </summary>
        public enum ItemType {WEAPON, BOTSKIN, COGS};
        public enum Currency {COGS, MONEY};
    }
    #endregion
	/// <summary>
	/// Reuses GAMEDATA_INST and adds the component only if missing; Unity runs the new component's
	/// Awake inside AddComponent, so INSTANCE is already set and the data loaded before the
	/// assignment here. Every call re-reads the four unlock and equip strings from PlayerPrefs,
	/// replacing the in-memory values; currency is read in Awake, not here.
	/// </summary>
	public static GameDataManager makeInstance(){
		if (GAMEDATA_INST == null){
			GAMEDATA_INST = new GameObject("gDATA_PERSIST_INST");
		}

		if (GAMEDATA_INST.GetComponent<GameDataManager>() == null){
			INSTANCE = GAMEDATA_INST.AddComponent<GameDataManager>();
		}

        if (INSTANCE.savedData == null) { //If our data hasn't been loaded, do it now
            INSTANCE.savedData = new Data();
        }

        INSTANCE.savedData.unlockedBotSkins = PlayerPrefs.GetString("unlockedBotSkins", "Default");
        INSTANCE.savedData.unlockedWeapons = PlayerPrefs.GetString("unlockedWeapons", "default");
        INSTANCE.savedData.equippedBotSkin = PlayerPrefs.GetString("currentBotSkin", "Default");
        INSTANCE.savedData.equippedWeapon = PlayerPrefs.GetString("currentWeapon", "default");

        INSTANCE.initialized = true;

		return INSTANCE;
	}

    #region Unity Calls

	/// <summary>
	/// The first component marks itself INSTANCE before calling makeInstance, so makeInstance finds
	/// this component, adds nothing and only loads data. The loads after it fill the dictionaries,
	/// re-equip the saved names and then read currency.
	/// </summary>
	void Awake(){
		if (INSTANCE == null) {
			GAMEDATA_INST = gameObject;
			INSTANCE = this;
            makeInstance();

        } else if (INSTANCE != this) {
            // A later copy removes itself and leaves the first instance's data as it is.
            Destroy(this);
            return;
        }

        loadSavedUnlockWeapons(INSTANCE.savedData.unlockedWeapons); //Overrite the data with whats in the save 
        loadSavedUnlockSkins(INSTANCE.savedData.unlockedBotSkins);
        loadSavedCurrency();
        DontDestroyOnLoad(this); //Tell Unity to not destroy the GameData object on level load.  This way we can always call INSTANCE
    }
    #endregion
    public void getCogCount(Text textDebugTest){
        textDebugTest.text = checkCurrency().ToString();
    }

    /// <summary>
    /// Order matters: equipping the defaults writes them to PlayerPrefs when they exist in the
    /// libraries, and the dictionaries are cleared before reloading, so afterwards only the
    /// "default" weapon and "Default" skin are unlocked.
    /// </summary>
    public void resetUnlocks() {
        INSTANCE.savedData.unlockedWeapons = "default";
        INSTANCE.savedData.unlockedBotSkins = "Default";

        PlayerPrefs.SetString("unlockedWeapons", INSTANCE.savedData.unlockedWeapons);
        PlayerPrefs.SetString("unlockedBotSkins", INSTANCE.savedData.unlockedBotSkins);

        INSTANCE.savedData.equippedWeapon = "default";
        INSTANCE.savedData.equippedBotSkin = "Default";

        equipSkin(INSTANCE.savedData.equippedBotSkin);
        equipWeapon(INSTANCE.savedData.equippedWeapon);

        weaponUnlockDictionary.Clear();
        skinUnlockDictionary.Clear();


        loadSavedUnlockWeapons(INSTANCE.savedData.unlockedWeapons); //Overrite the data with whats in the save 
        loadSavedUnlockSkins(INSTANCE.savedData.unlockedBotSkins);
    }

    public void resetCogs(int amount = 0) {
        INSTANCE.savedData.currency = amount;
        saveCogs();
    }

    #region CurrencyManagement
    /// <summary>
    /// Only checks and never deducts; with 100 cogs a cost of 100 passes and 101 fails.
    /// </summary>
    public bool validateTransaction(int cost) {
        if (INSTANCE.savedData.currency - cost >= 0) {
            return true;
        } else {
            return false; //Purchase Failed
        }
    }

    public int checkCurrency() {
        return INSTANCE.savedData.currency;
    }

    /// <summary>
    /// Uses the magnitude of cost and clamps at zero: 50 cogs minus 80 gives 0, and a cost of -20
    /// still removes 20. Nothing is saved here; callers must call saveCogs to persist.
    /// </summary>
    public int removeCogs(int cost) {
        cost = Mathf.Abs(cost);
        INSTANCE.savedData.currency = (INSTANCE.savedData.currency - cost) > 0 ? (INSTANCE.savedData.currency - cost) : 0;

        return INSTANCE.savedData.currency;
    }

    public int addCogs(int amount) {
        // For example, addCogs(-30) with 20 cogs leaves 0 and saves it.
        if (amount < 0) {
            // A negative amount is routed to removeCogs, then saved like any other change.
            removeCogs(amount); //Pass off if someone is paying people to play the game
            saveCogs();
            return INSTANCE.savedData.currency;
        }
        INSTANCE.savedData.currency += amount;
        saveCogs();
        return INSTANCE.savedData.currency;

    }

    private void loadSavedCurrency() {
        INSTANCE.savedData.currency = PlayerPrefs.GetInt("currency", 0);
    }

    public void saveCogs() {
        PlayerPrefs.SetInt("currency", INSTANCE.savedData.currency);
    }

    #endregion

    #region Weapon Management
    /// <summary>
    /// Returns null when the equipped name is not in weaponLibrary.
    /// </summary>
    public WeaponManager GetCurrentWeaponPrefab() {
        int tmpIndex = INSTANCE.weaponLibrary.FindIndex(x => x.name.Equals(INSTANCE.savedData.equippedWeapon));
        return tmpIndex != -1 ? INSTANCE.weaponLibrary[tmpIndex].weaponManager : null;
    }

    /// <summary>
    /// Unknown names are ignored, leaving the previous weapon equipped and saved; no unlock check
    /// is made here.
    /// </summary>
    public void equipWeapon(string weaponToEquip) {
        int tmpIndex = INSTANCE.weaponLibrary.FindIndex(x => x.name.Equals(weaponToEquip));

        if (tmpIndex != -1){
            INSTANCE.savedData.equippedWeapon = INSTANCE.weaponLibrary[tmpIndex].name;
            PlayerPrefs.SetString("currentWeapon", INSTANCE.savedData.equippedWeapon);
        }
    }

    public bool ContainsWeapon(string searchParam) {
        return weaponUnlockDictionary.ContainsKey(searchParam);
    }

    /// <summary>
    /// The name is appended to the in-memory list on every call, but PlayerPrefs is written only
    /// when the name is new to the dictionary; an empty list gets the name with no leading ";".
    /// </summary>
    public void unlockWeapon(string weaponToUnlock) {
        INSTANCE.savedData.unlockedWeapons = (INSTANCE.savedData.unlockedWeapons != string.Empty ? INSTANCE.savedData.unlockedWeapons + ";" + weaponToUnlock : INSTANCE.savedData.unlockedWeapons + weaponToUnlock);

        if (!weaponUnlockDictionary.ContainsKey(weaponToUnlock)) {
            weaponUnlockDictionary.Add(weaponToUnlock, true);

            PlayerPrefs.SetString("unlockedWeapons", INSTANCE.savedData.unlockedWeapons);
        }
    }

    /// <summary>
    /// Splitting "default;Laser" adds two keys; re-equipping the saved weapon then writes it back
    /// to PlayerPrefs if it is in the library.
    /// </summary>
    private void loadSavedUnlockWeapons(string rawString) {
        unlockWeapons(rawString.Split(';'));

        equipWeapon(INSTANCE.savedData.equippedWeapon);
    }

    private void unlockWeapons(string[] weaponsList) {
        for (int x = 0; x < weaponsList.Length; x++) {
            if (!weaponUnlockDictionary.ContainsKey(weaponsList[x])) {
                weaponUnlockDictionary.Add(weaponsList[x], true);
            }
        }
    }
    #endregion

    #region Color Management
    /// <summary>
    /// For each BotSkin in the matched set, assigns its matReplacement to every skinable element of
    /// its target bot, then persists the skin name. Returns false and changes nothing when no skin
    /// name matches.
    /// </summary>
    private bool equipSkin(string skinToFind) {
        int tmpIndex = INSTANCE.skinLibrary.FindIndex(x => x.skinName.Equals(skinToFind));
        if (tmpIndex != -1) {
            for (int x = 0; x < INSTANCE.skinLibrary[tmpIndex].botSkinSet.Length; x++) {
                for (int y = 0; y < INSTANCE.skinLibrary[tmpIndex].botSkinSet[x].targetBot.skinableElements.Length; y++) {
                    INSTANCE.skinLibrary[tmpIndex].botSkinSet[x].targetBot.skinableElements[y].material = INSTANCE.skinLibrary[tmpIndex].botSkinSet[x].matReplacement;
                }
            }

            INSTANCE.savedData.equippedBotSkin = INSTANCE.skinLibrary[tmpIndex].skinName;
            PlayerPrefs.SetString("currentBotSkin", INSTANCE.savedData.equippedBotSkin);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Records the name only when equipSkin found a matching skin.
    /// </summary>
    public void equipBotSkin(string skinToFind) {
        if (equipSkin(skinToFind))
            INSTANCE.savedData.equippedBotSkin = skinToFind;
    }

    public bool ContainsBotSkin(string searchParam) {
        return skinUnlockDictionary.ContainsKey(searchParam);
    }

    /// <summary>
    /// Same list and dictionary handling as unlockWeapon, under the "unlockedBotSkins" key.
    /// </summary>
    public void unlockBotSkin(string skinToUnlock) {
        INSTANCE.savedData.unlockedBotSkins = (INSTANCE.savedData.unlockedBotSkins != string.Empty) ? INSTANCE.savedData.unlockedBotSkins + ";" + skinToUnlock : INSTANCE.savedData.unlockedBotSkins + skinToUnlock;

        if (!skinUnlockDictionary.ContainsKey(skinToUnlock)) {
            skinUnlockDictionary.Add(skinToUnlock, true);

            PlayerPrefs.SetString("unlockedBotSkins", INSTANCE.savedData.unlockedBotSkins);
        }
    }

    private void loadSavedUnlockSkins(string rawString) {
        unlockSkins(rawString.Split(';'));

        equipBotSkin(INSTANCE.savedData.equippedBotSkin);
    }

    private void unlockSkins(string[] skinsList) {
        for (int x = 0; x < skinsList.Length; x++) {
            if (!skinUnlockDictionary.ContainsKey(skinsList[x])) {
                skinUnlockDictionary.Add(skinsList[x], true);
            }
        }
    }
    #endregion
    #region Save And Load
    /// <summary>
    /// Returns the live reference, not a copy.
    /// </summary>
    private Data compileData() { //Compile the data to send
        return savedData;
    }

	/// <summary>
	/// Writes only to this component's savedData in memory; nothing here persists round stats to
	/// PlayerPrefs.
	/// </summary>
	public void saveGameData(int baseScore, int targetsEliminated, float timeRemaining, float healthRemaining){

		///This function is just a wrapper for easier datapassing
		savedData.baseScore = baseScore;
		savedData.targetsEliminated = targetsEliminated;
		savedData.timeRemaining = timeRemaining;
		savedData.healthRemaining = healthRemaining;

    }
	
	public Data getData(){
        return compileData();
	}

	public void debugData(){

		///Our wrapper for easy console parsing of our game stats.  Not that comprehensive.  Relies on ToString working
		Debug.Log("Base Score: " + savedData.baseScore.ToString() +
					" Targets Eliminated: " + savedData.targetsEliminated.ToString() + 
					" Time Remaining: " + savedData.timeRemaining.ToString() +
					" Health Remaining: " + savedData.healthRemaining.ToString() +
					" Path: " + savedData.path.ToString());

		
	}
    #endregion
    /// <summary>
    /// itemIDCatalog and itemCatalog are parallel lists, so an ID's index also locates its entry;
    /// unknown IDs return null.
    /// </summary>
    public ItemEntry SearchItemCatalog(string searchParam) {
        int targetIndex = itemIDCatalog.FindIndex(x => x.Equals(searchParam));

        if (targetIndex != -1)
            return itemCatalog[targetIndex];
        else
            return null;
    }

    /// <summary>
    /// IDs are a type prefix plus the library name, so weapon "Laser" becomes "WEAPON_Laser". IDs
    /// already present are skipped, so repeat calls add only new items and keep both lists aligned.
    /// Weapons and skins are priced in COGS and cog packages in MONEY; display name, description
    /// and value are left unset.
    /// </summary>
    public void PopulateItemCatalog() {
        for (int x = 0; x < weaponLibrary.Count; x++) {
            if (!itemIDCatalog.Contains("WEAPON_" + weaponLibrary[x].name)) {
                itemIDCatalog.Add("WEAPON_" + weaponLibrary[x].name);
                ItemEntry tmpItem = new ItemEntry(weaponLibrary[x]);
                itemCatalog.Add(tmpItem);
                tmpItem.itemIdentifier = "WEAPON_" + weaponLibrary[x].name;
                tmpItem.itemType = ItemEntry.ItemType.WEAPON;
                tmpItem.moneyType = ItemEntry.Currency.COGS;
            }
        }

        for (int x = 0; x < skinLibrary.Count; x++) {
            if (!itemIDCatalog.Contains("BOTSKIN_" + skinLibrary[x].skinName)) {
                itemIDCatalog.Add("BOTSKIN_" + skinLibrary[x].skinName);
                ItemEntry tmpItem = new ItemEntry(skinLibrary[x]);
                itemCatalog.Add(tmpItem);
                tmpItem.itemIdentifier = "BOTSKIN_" + skinLibrary[x].skinName;
                tmpItem.itemType = ItemEntry.ItemType.BOTSKIN;
                tmpItem.moneyType = ItemEntry.Currency.COGS;
            }
        }

        for (int x = 0; x < cogPackageLibrary.Count; x++) {
            if (!itemIDCatalog.Contains("COGPACKAGE_" + cogPackageLibrary[x].packageName)) {
                itemIDCatalog.Add("COGPACKAGE_" + cogPackageLibrary[x].packageName);
                ItemEntry tmpItem = new ItemEntry(cogPackageLibrary[x]);
                itemCatalog.Add(tmpItem);
                tmpItem.itemIdentifier = "COGPACKAGE_" + cogPackageLibrary[x].packageName;
                tmpItem.itemType = ItemEntry.ItemType.COGS;
                tmpItem.moneyType = ItemEntry.Currency.MONEY;
            }
        }
    }
}
