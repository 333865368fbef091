/*
 * Drives one shop entry. setupInformation loads the entry from the GameDataManager catalog, and
 * refreshState decides whether the item is locked, owned or equipped, then sets the label,
 * currency symbol, materials and the attached DestructableBehaviour to match.
 * performContextualBehaviour buys a locked item, equips an owned one or does nothing for an
 * equipped one, and then refreshes. Identifiers are split on '_', and the second part is the name
 * passed to GameDataManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ItemGUI : MonoBehaviour {

    private GameDataManager.ItemEntry itemData;
    private string itemIdentifier;
    public Text value;
    public Image monetarySymbol;
    private GameDataManager.ItemEntry.ItemType itemType;

    private enum EquipState{EQUIPPED,LOCKED,UNLOCKED}
    /// <summary>
    /// COGS entries start LOCKED, and refreshState never changes their state, so they always take
    /// the purchase path.
    /// </summary>
    private EquipState currentState = EquipState.LOCKED;

    private bool isEquipped = false;

    public Renderer[] renderRefs;
    public Material ownedMaterial;
    public Material lockedMaterial;
    public Material equippedMaterial;

    public UnityEvent OnInsufFunds;

    public void setupInformation(string itemID){
        // This must run before anything else, because refreshState and purchaseItem read itemData
        // and itemIdentifier from here.
        itemData = GameDataManager.INSTANCE.SearchItemCatalog( itemID );
        itemIdentifier = itemID;
        itemType = itemData.itemType;

        refreshState();
    }

    public void performContextualBehaviour(){
        switch (currentState) {
            case EquipState.EQUIPPED:
                break;
                //no behaviour
            case EquipState.UNLOCKED:
                equipItem();
                break;
                //equip behaviour
            default:
                purchaseItem();
                break;
                //purchase behaviour
        }
        refreshState();
    }

    void equipItem(){
        // For an id of the form a_b, idInfo[1] is b; an id with no '_' has no second part, and
        // indexing it throws.
        string[] idInfo = itemIdentifier.Split('_');
        if(itemType == GameDataManager.ItemEntry.ItemType.WEAPON){
            GameDataManager.INSTANCE.equipWeapon(idInfo[1]);
        } else {
            GameDataManager.INSTANCE.equipBotSkin(idInfo[1]);
        }
		if (UnityAnalyticsManager.ins != null)
			UnityAnalyticsManager.ins.UserStoreLog (idInfo [1], UnityAnalyticsManager.UserStoreEnum.EquippedItem);
    }

    void purchaseItem(){
        // Cog packages are bought with money through the cog window, never with cogs.
        if(itemType == GameDataManager.ItemEntry.ItemType.COGS){
            showCogWindow();
            return;
        }
        string[] idInfo = itemIdentifier.Split('_');
        // The catalog price is stored as text and parsed here, and int.Parse throws if the text is
        // not a whole number.
        if( GameDataManager.INSTANCE.validateTransaction( int.Parse(itemData.value) ) ){
            if(itemType == GameDataManager.ItemEntry.ItemType.WEAPON){
                GameDataManager.INSTANCE.unlockWeapon(idInfo[1]);
            } else {
                GameDataManager.INSTANCE.unlockBotSkin(idInfo[1]);
            }

			if (UnityAnalyticsManager.ins != null)
				UnityAnalyticsManager.ins.UserStoreLog (idInfo [1], UnityAnalyticsManager.UserStoreEnum.PurchaseSuccess);
            
            // A purchased item is equipped at once, and then its price is removed from the cog
            // balance, which is saved.
            equipItem();
            GameDataManager.INSTANCE.removeCogs( int.Parse(itemData.value) );
            GameDataManager.INSTANCE.saveCogs();
        } else {
            OnInsufFunds.Invoke();
			if (UnityAnalyticsManager.ins != null)
				UnityAnalyticsManager.ins.UserStoreLog (idInfo [1], UnityAnalyticsManager.UserStoreEnum.PurchaseFailed);
        }
    }

    void showConfirmationWindow(){

    }

    void showCogWindow(){

    }

    public void refreshState(){
        if(itemType != GameDataManager.ItemEntry.ItemType.COGS ){
            string[] idInfo = itemIdentifier.Split('_');
            var itemState = false;
            if(itemType == GameDataManager.ItemEntry.ItemType.WEAPON){
                itemState = GameDataManager.INSTANCE.ContainsWeapon(idInfo[1]);
            } else {
                itemState = GameDataManager.INSTANCE.ContainsBotSkin(idInfo[1]);
            }
            if(itemState){
                // An owned item is EQUIPPED when its name matches the saved equipped weapon or bot
                // skin for its type; otherwise it is UNLOCKED.
                isEquipped = itemType == GameDataManager.ItemEntry.ItemType.WEAPON? ( idInfo[1].Equals(GameDataManager.INSTANCE.getData().equippedWeapon) ) : ( idInfo[1].Equals(GameDataManager.INSTANCE.getData().equippedBotSkin) );
                if(isEquipped){
                    currentState = EquipState.EQUIPPED;
                } else {
                    currentState = EquipState.UNLOCKED;
                }
            } else {
                currentState = EquipState.LOCKED;
            }
        }

        switch(currentState){
            case EquipState.EQUIPPED:
            value.text = "EQUIPPED";
            monetarySymbol.color = Color.clear;
            for(int index = 0 ; index < renderRefs.Length ; index ++){
                renderRefs[index].material = equippedMaterial;
            }
            break;
            case EquipState.UNLOCKED:
            value.text = "EQUIP";
            monetarySymbol.color = Color.clear;
            // Resetting the DestructableBehaviour puts the entry's button back in the UP state so
            // it can be triggered again. The EQUIPPED case skips this and leaves the button as it
            // is. A missing component throws here.
            gameObject.GetComponent<DestructableBehaviour>().Reset();
            for(int index = 0 ; index < renderRefs.Length ; index ++){
                renderRefs[index].material = ownedMaterial;
            }
            break;
            default:
            // For locked items the label shows the catalog price and the currency symbol is made
            // visible.
            value.text = itemData.value+"    ";
            monetarySymbol.color = Color.white;
            gameObject.GetComponent<DestructableBehaviour>().Reset();
            for(int index = 0 ; index < renderRefs.Length ; index ++){
                renderRefs[index].material = lockedMaterial;
            }
            break;
        }   
     }
 }
