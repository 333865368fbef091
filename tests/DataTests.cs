/*
 * Checks the game's saved data store through PlayerPrefs and scene objects: the cog balance and
 * what of it is saved, weapon and skin unlocks that outlive the store object, and the store
 * catalogue with its item buttons. Data builds a store with two weapons and two skin sets for one
 * bot, and Item builds a button for a catalogue id. Each test drives these and compares what is
 * saved, shown and equipped.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DataTests : SceneTest {
    readonly Material plain = new Material(), red = new Material();
    /// <summary>
    /// Replaced on each Data call, so after a second call it names a new bot that the store must
    /// skin from saved state.
    /// </summary>
    DroneController bot;

    /// <summary>A store's data: weapons "default" and "laser", skins "Default" and "Red" for one bot.</summary>
    GameDataManager Data() {
        // The object is activated only once both libraries are filled.
        GameObject go = Inactive("data");
        GameDataManager data = go.AddComponent<GameDataManager>();
        foreach (string name in new[] { "default", "laser" }) {
            data.weaponLibrary.Add(new GameDataManager.PlayerWeapon { name = name, weaponManager = Add<WeaponManager>(name) });
        }
        bot = Add<DroneController>("bot");
        bot.skinableElements = new[] { bot.gameObject.AddComponent<Renderer>() };
        data.skinLibrary.Add(new GameDataManager.BotSkinSet { skinName = "Default", botSkinSet = new[] { new GameDataManager.BotSkin { matReplacement = plain, targetBot = bot } } });
        data.skinLibrary.Add(new GameDataManager.BotSkinSet { skinName = "Red", botSkinSet = new[] { new GameDataManager.BotSkin { matReplacement = red, targetBot = bot } } });
        go.SetActive(true);
        return data;
    }

    ItemGUI Item(string id) {
        GameObject go = Inactive(id);
        go.AddComponent<DestructableBehaviour>();
        ItemGUI item = go.AddComponent<ItemGUI>();
        item.value = Add<Text>();
        item.monetarySymbol = Add<Image>();
        go.SetActive(true);
        item.setupInformation(id);
        return item;
    }

    /// <summary>
    /// From a saved 7, adding 5 gives 12, and asking 20 of 12 gives 0 while the saved 12 stays;
    /// after resetCogs(3) and removeCogs(1) the balance is 2, and that 2 is not saved.
    /// </summary>
    [Fact]
    public void J1_SaveDataAndCogs() {
        PlayerPrefs.SetInt("currency", 7);
        GameDataManager data = GameDataManager.makeInstance();
        Assert.Equal(7, data.checkCurrency());

        Assert.Equal(12, data.addCogs(5));
        Assert.Equal(0, data.removeCogs(20));
        Assert.Equal(12, PlayerPrefs.GetInt("currency", 0));
        data.resetCogs(3);
        Assert.Equal(3, PlayerPrefs.GetInt("currency", 0));
        Text text = Add<Text>();
        data.getCogCount(text);
        Assert.Equal("3", text.text);

        data.removeCogs(1);
        // A second store in the scene is expected to be gone after one frame, with the first
        // keeping its unsaved 2.
        Add<GameDataManager>("scene data");
        Host.Frame();
        Assert.Equal(2, data.checkCurrency());
        Assert.Single(Object.FindObjectsOfType<GameDataManager>());

        data.saveGameData(120, 4, 30f, 0f);
        Assert.Contains("Base Score: 120 Targets Eliminated: 4", Log(data.debugData));
        Assert.Equal(4, data.getData().targetsEliminated);
    }

    /// <summary>
    /// Expects -3 to lower the balance either way, 10 to 7 and then to 4, while removeCogs leaves
    /// the saved value at 7; a price equal to the balance of 4 passes and 5 does not.
    /// </summary>
    [Fact]
    public void Cogs_NegativeAmountsAreTaken_RemoveCogsSavesNothing_ExactBalanceIsEnough() {
        GameDataManager data = GameDataManager.makeInstance();
        data.addCogs(10);
        Assert.Equal(7, data.addCogs(-3));
        Assert.Equal(4, data.removeCogs(-3));
        Assert.Equal(7, PlayerPrefs.GetInt("currency", 0));
        Assert.True(data.validateTransaction(4));
        Assert.False(data.validateTransaction(5));
    }

    [Fact]
    public void J2_WeaponAndSkinUnlocks() {
        GameDataManager data = Data();
        Assert.True(data.ContainsWeapon("default"));
        Assert.False(data.ContainsWeapon("laser"));
        data.unlockWeapon("laser");
        data.equipWeapon("laser");
        // An unknown weapon name changes nothing, so the laser at index 1 stays current.
        data.equipWeapon("unknown");
        data.unlockBotSkin("Red");
        data.equipBotSkin("Red");
        Assert.Same(data.weaponLibrary[1].weaponManager, data.GetCurrentWeaponPrefab());
        Assert.Same(red, bot.skinableElements[0].material);
        Assert.Same(red, Object.Instantiate(bot).skinableElements[0].material);

        // A fresh store and a new bot must get the unlocks, the equipped laser and the red skin
        // back from saved data.
        Object.DestroyImmediate(data.gameObject);
        GameDataManager next = Data();
        Assert.True(next.ContainsWeapon("laser"));
        Assert.True(next.ContainsBotSkin("Red"));
        Assert.Equal("laser", next.getData().equippedWeapon);
        Assert.Same(red, bot.skinableElements[0].material);

        // Relocks both items and falls back to the first weapon and the plain skin.
        next.resetUnlocks();
        Assert.False(next.ContainsWeapon("laser"));
        Assert.False(next.ContainsBotSkin("Red"));
        Assert.Same(next.weaponLibrary[0].weaponManager, next.GetCurrentWeaponPrefab());
        Assert.Same(plain, bot.skinableElements[0].material);
    }

    [Fact]
    public void J3_Store() {
        GameDataManager data = Data();
        Add<UnityAnalyticsManager>();
        // Two fills still give 4 entries, two weapons and two skins, so a refill adds no
        // duplicates.
        data.PopulateItemCatalog();
        data.PopulateItemCatalog();
        Assert.Equal(4, data.itemCatalog.Count);
        Assert.Null(data.SearchItemCatalog("WEAPON_none"));
        data.SearchItemCatalog("WEAPON_laser").value = "50";

        ItemGUI laser = Item("WEAPON_laser"), standard = Item("WEAPON_default");
        bool shortOfCogs = false;
        laser.OnInsufFunds.AddListener(() => shortOfCogs = true);
        Assert.Equal("50    ", laser.value.text);
        Assert.Equal("EQUIPPED", standard.value.text);

        // With no cogs added yet, the purchase raises the insufficient-funds event and changes
        // nothing else.
        laser.performContextualBehaviour();
        Assert.True(shortOfCogs);
        Assert.False(data.ContainsWeapon("laser"));
        Assert.Equal("50    ", laser.value.text);

        // With 60 cogs the laser is bought, equipped and logged as a PurchaseSuccess analytics
        // event, which leaves 60 - 50 = 10 saved.
        data.addCogs(60);
        string log = Log(laser.performContextualBehaviour);
        Assert.Contains("Analytics: UserStore item=laser, action=PurchaseSuccess", log);
        Assert.Equal("EQUIPPED", laser.value.text);
        Assert.Equal("laser", data.getData().equippedWeapon);
        Assert.Equal(10, PlayerPrefs.GetInt("currency", 0));

        // The default button was built while it was equipped, so it shows EQUIP only after a
        // refresh; pressing it equips it again at no charge.
        standard.refreshState();
        Assert.Equal("EQUIP", standard.value.text);
        standard.performContextualBehaviour();
        Assert.Equal("EQUIPPED", standard.value.text);
        Assert.Equal("default", data.getData().equippedWeapon);

        // A cog package priced 5 is expected to unlock nothing under its name and to leave the
        // balance at 10.
        data.cogPackageLibrary.Add(new GameDataManager.CogPackage { packageName = "Crate" });
        data.PopulateItemCatalog();
        data.SearchItemCatalog("COGPACKAGE_Crate").value = "5";
        Item("COGPACKAGE_Crate").performContextualBehaviour();
        Assert.False(data.ContainsBotSkin("Crate"));
        Assert.Equal(10, data.checkCurrency());
    }
}
