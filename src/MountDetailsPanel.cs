/*
 * Shows one mount's stats, rarity, level progress and equipped battle consumable in a Unity panel,
 * and handles equipping consumables and upgrading the mount. Start builds a sprite lookup keyed by
 * name and creates one hidden model per MountType, so it must run before SetMount. SetMount loads
 * that mount's cloud data, fills the stats, rarity, upgrade and button sections in turn, and shows
 * only that mount's model. onClickUpgradeMount sends a GameSparks level-up event and, on success,
 * updates PlayerCloud, re-runs SetMount and rebuilds upgradeStats, which postUpgradeInfo posts to
 * the upgrade popup. mountItem, mountNameString and mountID are set by SetMount and read by the
 * equip, upgrade and tooltip methods.
 */
using GA.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using DG.Tweening;
using I2.Loc;
using System;
using GA;
using MiniJSON;
using GA.Db;
using Prirofen.Gamesparks.Modules.Inventory;

public class MountDetailsPanel : MonoBehaviour
{
    /// <summary>
    /// Stat-grid objects. populateStatsGrid destroys every one of them and empties the list each
    /// time it runs.
    /// </summary>
    public List<GameObject> entries = new List<GameObject>();
    public string mountNameString;
    /// <summary>
    /// Player-side record of the current mount, set by SetMount. It may be null, in which case the
    /// rarity and upgrade sections keep the values already in the scene.
    /// </summary>
    private MountItem mountItem;
    /// <summary>
    /// Id looked up in MetaCloud by mount name. It is the key the equip methods pass to
    /// ConsumableModule, and it stays 0 until SetMount runs.
    /// </summary>
    private int mountID;

    //Highlight Panel
    public Text mountName;
    public Text mountLevel;
    public Text mountRarity;
    public Text mountArchetype;
    public Image mountRarityChip;
    public Image mountRarityBanner;
    public Image mountArchetypeSymbol;
    public Image mountImage;
    public Image primaryAbilityImage;
    public Image secondaryAbilityImage;
    public Image equipImage;

    public Sprite DPS;
    public Sprite Tank;
    public Sprite Mage;
    public Sprite Assassin;

    //Stats Panel
    private int hp;
    public Text hpText;
    private int damage;
    public Text damageText;
    private float atkSpeed;
    public Text atkSpeedText;
    public Text abilityType;
    public Image abilityDamageIcon;
    private float abilityDamage;
    public Text abilityDamageText;
    public GameObject abilityDamageObject;
    public Sprite poisonIcon;
    public Sprite abilityIcon;
    private int abilityCD;
    public Text abilityCDText;
    private int moveSpeed;
    public Text moveSpeedText;

    //Upgrade Section
    public Text upgradeBarText;
    public MountXPSlider upgradeBar;
    public Slider LevelSlider;
    public Image ExpBarFill;
    public Image ExpBarCap;
    public Text goldToUpgrade;
    public Text upgradeLabelText;
    public Button upgradeMount;
    public Button upgradeMountWhenDisabled;
    public GameObject upgradeMountMaxDisable;
    public Transform modelContainer;
    public SpinModelOnSwipe spinModelController;

    public ModelResource modelResource;
    public NameImagePair[] mountImages;
    public MountInfoResource mountRes;
    public IconResource iconRes;
    /// <summary>
    /// Built in Start from the serialized mountImages array. FillStatsInformation reads the ability
    /// sprites from it by mount name.
    /// </summary>
    private Dictionary<string, MountImages> mountImagesByName;
    /// <summary>
    /// One instantiated model per MountType name that has a ModelResource entry. SetMount turns all
    /// of them off and then turns on the one for the current mount.
    /// </summary>
    private Dictionary<string, GameObject> mountModelByName;
    /// <summary>
    /// Stat entry to rounded value, holding only stats marked as upgrades. It is rebuilt by
    /// populateStatsGrid and posted to the upgrade popup.
    /// </summary>
    private Dictionary<MountInfoResource.Item, int> upgradeStats; //for upgrade population;
    /// <summary>
    /// The level data turned into a string-keyed dictionary so stats can be looked up by the names
    /// in mountRes.
    /// </summary>
    private Dictionary<string, object> mountDict;

    public EquipSlotManager slotManager;
    public Sprite defaultPotion;

    [System.Serializable]
    public class NameImagePair
    {
        public string name;
        public Sprite image;
        public Sprite primaryAbility;
        public Sprite secondaryAbility;
    }

    public class MountImages
    {
        public Sprite image;
        public Sprite primaryAbility;
        public Sprite secondaryAbility;
    }

    /// <summary>
    /// Must run before SetMount, because SetMount indexes mountModelByName without checking for a
    /// missing key. Dictionary.Add throws if two mountImages entries share a name.
    /// </summary>
    public void Start()
    {
        mountImagesByName = new Dictionary<string, MountImages>();

        foreach (NameImagePair pair in mountImages)
        {
            MountImages image = new MountImages();
            image.image = pair.image;
            image.primaryAbility = pair.primaryAbility;
            image.secondaryAbility = pair.secondaryAbility;
            mountImagesByName.Add(pair.name, image);
        }

        mountModelByName = new Dictionary<string, GameObject>();
        // Every MountType name except "None" is tried. Types with no ModelResource item get no
        // model, so SetMount would throw a KeyNotFoundException for them.
        string[] names = System.Enum.GetNames(typeof(GA.Db.MountType));

        foreach (string name in names)
        {
            if (!name.Equals("None"))
            {
                GA.ModelResource.Item modelItem = modelResource.Get(name);

                if (modelItem != null)
                {
                    GameObject model = Instantiate(modelItem.prefab);
                    RectTransform rect = model.GetComponent<RectTransform>();
                    // SetParent keeps world position by default. The local rotation, position and
                    // scale set below then replace whatever the prefab brought, so the model sits
                    // at the resource's adjustment offset inside modelContainer.
                    rect.SetParent(modelContainer);
                    rect.localEulerAngles = Vector3.zero;
                    rect.localPosition = modelItem.adjustmentPosition;
                    rect.localScale = modelItem.adjustmentScale * Vector3.one;
                    mountModelByName.Add(name, model);
                    model.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// [MountSlot] Sets the mount details in railmount screen
    /// </summary>
    /// <param name="mountType"></param>
    public void SetMount(string mountType)
    {
        // Enum.Parse throws if mountType is not a MountType name. The name must also match an
        // entry in PlayerCloud.mdo for the level data lookup.
        MountItem mountItem = PlayerCloud.GetMountItem((GA.Db.MountType)Enum.Parse(typeof(GA.Db.MountType), mountType));

        //get the level data from cloud based off the mount name
        MountLevelData md = PlayerCloud.mdo.Find(x => x.name == mountType);

        MountLevelDataConverted convertedMountData = MountSlot.convertMountLevelData(md);

        this.mountItem = mountItem;
        // mountNameString and mountID are set before the Fill calls because FillStatsInformation
        // and the later methods read them.
        this.mountNameString = convertedMountData.name;
        this.mountID = MetaCloud.getMountByName(mountNameString).id;
        FillStatsInformation(convertedMountData);
        FillRarityInformation();
        FillUpgradeInformation();
        RefreshUpgradeButtonStatus();

        // All models are hidden first so that only the current mount's model stays visible when
        // switching mounts.
        foreach (KeyValuePair<string, GameObject> pair in mountModelByName)
        {
            pair.Value.SetActive(false);
        }

        mountModelByName[convertedMountData.name].SetActive(true);

        if (spinModelController != null)
        {
            spinModelController.ResetRotation();
        }

        fillLocalizedText();
    }

    /// <summary>
    /// [MountSlot] Fills the stats panel
    /// </summary>
    private void FillStatsInformation(MountLevelDataConverted md)
    {


        // The localization key is built from the lowercased name, for example "Dragon" gives
        // "beasts/dragon_name", and the result is shown in upper case.
        mountName.text = ScriptLocalization.Get("beasts/" + this.mountNameString.ToLower() + "_name").ToUpper();

        primaryAbilityImage.sprite = mountImagesByName[md.name].primaryAbility;
        secondaryAbilityImage.sprite = mountImagesByName[md.name].secondaryAbility;

        // The consumable is looked up by the MountType enum value parsed from the name, while the
        // equip methods use mountID as the key.
        InventoryItem equipPotion = ConsumableModule.GetEquipedBattleConsumable((int)Enum.Parse(typeof(GA.Db.MountType), mountNameString));

        ConsumableBattleItem potionEquipped = ConsumableModule.GetInfoItem(equipPotion.IndexId);

        // If no info item is found, equipImage keeps the sprite from the previously shown mount.
        // If an item is found but no icon name matches its itemId, the default potion sprite is
        // used.
        if (potionEquipped != null)
        {
            int index = iconRes.iconResourceList.FindIndex(x => x.name.Equals(potionEquipped.itemId));
            if (index != -1)
            {
                equipImage.sprite = iconRes.iconResourceList[index].buttonSprite;
            }
            else
            {
                equipImage.sprite = defaultPotion;
            }
        }
        // For example, group "Tank" gives the key "beasts/role_tank". A group outside the four
        // cases below leaves the archetype symbol unchanged.
        string roleKey = "beasts/role_" + md.group.ToLower();
        mountArchetype.text = ScriptLocalization.Get(roleKey).ToUpper();
        switch (md.group)
        {
            case "DPS":
                mountArchetypeSymbol.sprite = DPS;
                break;
            case "Assassin":
                mountArchetypeSymbol.sprite = Assassin;
                break;
            case "Mage":
                mountArchetypeSymbol.sprite = Mage;
                break;
            case "Tank":
                mountArchetypeSymbol.sprite = Tank;
                break;
            default:
                break;
        }
        hp = (int)md.hp;
        hpText.text = hp.ToString();

        damage = (int)md.damage;
        damageText.text = damage.ToString();

        atkSpeed = md.attack_speed;
        // attack_speed is shown as is, so 1.5 becomes "1.5/sec".
        atkSpeedText.text = atkSpeed + "/sec";

        // "duration" hides the damage value. "poison" and "dps" take the damage of skills 1 and 24
        // from MetaCloud rather than the mount's own skill. "percentage" keeps any fraction and
        // adds "%". Any other format truncates the first skill's damage, so 12.7 shows "12".
        switch (md.ability_format)
        {
            case "duration":
                abilityDamageObject.SetActive(false);
                abilityDamageText.text = string.Empty;
                abilityDamageIcon.sprite = abilityIcon;
                abilityType.text = ScriptLocalization.Get("collections_stats/stats_ability_damage");
                break;
            case "poison":
                abilityDamageObject.SetActive(true);
                abilityDamage = MetaCloud.getSkillByID(1).damage;
                 abilityDamageText.text = string.Empty + abilityDamage;
                abilityType.text = ScriptLocalization.Get("collections_stats/stats_poison");
                abilityDamageIcon.sprite = poisonIcon;
                break;
            case "dps":
                abilityDamageObject.SetActive(true);
                abilityDamage = MetaCloud.getSkillByID(24).damage;
                abilityDamageText.text = string.Empty + abilityDamage;
                abilityDamageIcon.sprite = abilityIcon;
                abilityType.text = ScriptLocalization.Get("collections_stats/stats_ability_damage");
                break;
            case "percentage":
                abilityDamageObject.SetActive(true);
                abilityDamage = md.skills[0].damage;
                abilityDamageText.text = string.Empty + abilityDamage + "%";
                abilityDamageIcon.sprite = abilityIcon;
                abilityType.text = ScriptLocalization.Get("collections_stats/stats_ability_damage");
                break;
            case "damage":
            default:
                abilityDamageObject.SetActive(true);
                abilityDamage = (int)md.skills[0].damage;
                abilityDamageText.text = string.Empty + abilityDamage;
                abilityDamageIcon.sprite = abilityIcon;
                abilityType.text = ScriptLocalization.Get("collections_stats/stats_ability_damage");


                break;
        }

        // Needs md.skills to have at least one entry. The cast truncates, so a cooldown of 4.9
        // shows "4".
        abilityCD = (int)md.skills[0].cool_down;

        abilityCDText.text = string.Empty + abilityCD;

        moveSpeed = (int)md.move_speed;
        moveSpeedText.text = string.Empty + moveSpeed;

    }

    /// <summary>
    /// [MountSlot] Fills the rarity
    /// </summary>
    private void FillRarityInformation()
    {
        //if the mountItem is not available, then dont do anything. The values in scene should stay in place
        if (mountItem == null)
        {
            return;
        }

        // Exact equality: only rarities of 1, 0.4 and 0.2 change the label and sprites, and any
        // other value leaves them as they are.
        if (mountItem.rarity == 1d)
        {
            mountRarity.text = LanguageTools.Translate("collections_stats/rarity_common");
            IconResource.Item iconSearch = IconResourceContainer.Get.GetItem("collections_rarity_common");
            mountRarityBanner.sprite = iconSearch.image;
            mountRarityChip.sprite = iconSearch.buttonSprite;
        }
        else if (mountItem.rarity == 0.4)
        {
            mountRarity.text = LanguageTools.Translate("collections_stats/rarity_rare");
            IconResource.Item iconSearch = IconResourceContainer.Get.GetItem("collections_rarity_rare");
            mountRarityBanner.sprite = iconSearch.image;
            mountRarityChip.sprite = iconSearch.buttonSprite;
        }
        else if (mountItem.rarity == 0.2)
        {
            mountRarity.text = LanguageTools.Translate("collections_stats/rarity_mythic");
            IconResource.Item iconSearch = IconResourceContainer.Get.GetItem("collections_rarity_mythic");
            mountRarityBanner.sprite = iconSearch.image;
            mountRarityChip.sprite = iconSearch.buttonSprite;
        }
    }

    /// <summary>
    /// [MountSlot] Fills the upgrade information
    /// </summary>
    private void FillUpgradeInformation()
    {
        //based off the mountItem (from gamesparks) create the level label (.Lvl X)
        //if the mountItem is not available, then dont do anything. The values in scene should stay in place
        if (mountItem == null)
        {
            return;
        }

        // mountItem.level is zero-based for display, so level 4 shows ".Lvl 5".
        mountLevel.text = ".Lvl " + (mountItem.level + 1);

        // The max label is hidden first and shown again below only at the cap.
        if (upgradeBar.textMax != null) upgradeBar.textMax.gameObject.SetActive(false);

        //set level slider based off gamesparks info
        if (mountItem.level + 1 == 12)
        {
            LevelSlider.value = 1f;
            upgradeBar.textProgress.gameObject.SetActive(false);
            if (upgradeBar.textMax != null) upgradeBar.textMax.gameObject.SetActive(true);
        }
        else
        {
            // Progress within the current level. With xp 30, a total of 20 needed to reach this
            // level and 20 cards to level up, (30-20)/20 gives 0.5 and the text reads "10/20".
            LevelSlider.value = (mountItem.xp - MetaCloud.GetMountTotalXPAtLevel(mountItem.level)) / (float)MetaCloud.MountCardsToLevelUp(mountItem.level);
            upgradeBar.textProgress.gameObject.SetActive(true);
            upgradeBar.textProgress.text = (mountItem.xp - MetaCloud.GetMountTotalXPAtLevel(mountItem.level)) + "/" + MetaCloud.MountCardsToLevelUp(mountItem.level);
        }

        // The full gauge sprites are used only when the slider value is exactly 1, either at the
        // cap or when progress reaches the required amount.
        if (LevelSlider.value == 1f)
        {
            ExpBarFill.sprite = Resources.Load<Sprite>("UI/Collections/mounts_level_gauge_full");
            ExpBarCap.sprite = Resources.Load<Sprite>("UI/Collections/mounts_level_gauge_full_cap");
        }
        else
        {
            ExpBarFill.sprite = Resources.Load<Sprite>("UI/Collections/mounts_level_gauge");
            ExpBarCap.sprite = Resources.Load<Sprite>("UI/Collections/mounts_level_gauge_cap");
        }

    }

    /// <summary>
    /// [MountSlot] Refreshes the upgrade button based off requirements
    /// </summary>
    private void RefreshUpgradeButtonStatus()
    {
        // Reads upgradeBar.slider, not LevelSlider, and treats a ratio of 1 or more as having
        // enough cards. Ownership is checked as well, so an unowned mount can never enable the
        // button.
        if (upgradeBar.slider.value / upgradeBar.slider.maxValue < 1)
        {
            upgradeMount.interactable = false;
        }
        else
        {
            upgradeMount.interactable = true;

            if (mountItem != null)
            {
                if (!mountItem.owned)
                {
                    upgradeMount.interactable = false;
                }
            }
        }

        // The placeholder button is shown whenever the real one is not interactable.
        upgradeMountWhenDisabled.gameObject.SetActive(!upgradeMount.interactable);

        if (mountItem != null)
        {
            if (!mountItem.owned)
            {
                // Unowned mounts show "?" instead of a gold cost.
                goldToUpgrade.text = "?";
            }
            else
            {
                //if the level up is not max then show gold requirement for upgrade
                if (mountItem.level + 1 < 12)
                {
                    // This object is active below the cap and hidden at the cap, where no gold
                    // cost is updated.
                    upgradeMountMaxDisable.SetActive(true);
                    goldToUpgrade.text = MetaCloud.GetMountGoldToLevelUp(mountItem.level).ToString();

                    // The cost is shown red when the player's gold is below it and white
                    // otherwise, so the color follows the current wallet each time this runs.
                    if (PlayerCloud.GetCurrency("Gold") < MetaCloud.GetMountGoldToLevelUp(mountItem.level))
                    {
                        goldToUpgrade.color = new Color(1, 0, 0);
                    }
                    else
                    {
                        goldToUpgrade.color = new Color(1, 1, 1);
                    }
                }
                else
                {
                    upgradeMountMaxDisable.SetActive(false);
                }
            }
        }
    }

    public void init()
    {
    }

    public int getMountID()
    {
        // Returns the id set by the most recent SetMount, or 0 before any call.
        return mountID;
    }

    /// <summary>
    /// [MountSlot] Equip potion
    /// </summary>
    /// <param name="potionIndex"></param>
    public bool equipConsumable(int potionIndex)
    {
        // The currently equipped item is read first so that its IndexId can be sent with
        // SLOT_UNEQUIP after the change.
        InventoryItem equipPotion = ConsumableModule.GetEquipedBattleConsumable(mountID);

        //if the potion isnt already done then allow callback
        if (equipPotion.IndexId != potionIndex)
        {
            //this updates GameSparks bidirection (only call on update)
            ConsumableModule.EquipBattleConsumable(mountID, potionIndex);

            //this updates gamesparks server and will return the new values
            InventoryItem potion = ConsumableModule.GetEquipedBattleConsumable(mountID);

            //call the ui updates after gamesparks calls
            Notification.Post("SLOT_UNEQUIP", new object[] { equipPotion.IndexId });
            // Unlike clickUnownedConsumable, this posts the equipped item's Value as the equip
            // text.
            Notification.Post("EQUIP_TEXT", new object[] { potionIndex, potion.Value });
            Notification.Post("CHANGE_MOUNTSLOT_EQUIP", new object[] { mountNameString, potionIndex });

            ConsumableBattleItem potionEquipped = ConsumableModule.GetInfoItem(potion.IndexId);
            // Here the icon changes only when a matching icon is found, and there is no fallback
            // to defaultPotion.
            if (potionEquipped != null)
            {
                int index = iconRes.iconResourceList.FindIndex(x => x.name.Equals(potionEquipped.itemId));
                if (index != -1)
                {
                    equipImage.sprite = iconRes.iconResourceList[index].buttonSprite;
                }
            }

            // The loadout is sent only after the local equip and the UI notifications.
            slotManager.sendLoadoutToGameSparks();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Equips without the already-equipped check and posts 0 as the equip text value. It does not
    /// change the icon or send the loadout.
    /// </summary>
    public void clickUnownedConsumable(int potionIndex)
    {
        InventoryItem equipPotion = ConsumableModule.GetEquipedBattleConsumable(mountID);

        ConsumableModule.EquipBattleConsumable(mountID, potionIndex);

        //call the ui updates after gamesparks calls
        Notification.Post("SLOT_UNEQUIP", new object[] { equipPotion.IndexId });
        Notification.Post("EQUIP_TEXT", new object[] { potionIndex, 0 });
        Notification.Post("CHANGE_MOUNTSLOT_EQUIP", new object[] { mountNameString, potionIndex });
    }
   
    /// <summary>
    /// The button is checked again here: card progress must be full and the wallet gold must cover
    /// the next cost. mountItem is read directly, so SetMount must have found an item.
    /// </summary>
    public void onClickUpgradeMount() {

        //To allow callback, check if button is valid: having all gold and enough mounts to level up
        if (upgradeBar.slider.value / upgradeBar.slider.maxValue >= 1f && PlayerCloud.CurrencyWallet.gold >= MetaCloud.GetMountGoldToLevelUp(mountItem.level))
        {
            // The wait blocker is shown before the request and hidden first in the callback,
            // whatever the result.
            MonoSingleton<UIDoozyBlockerController>.Get.PopupWaitShow(true);

            //Make sure callback is successful before updating local info
            new LogEventRequest()
            .SetEventKey("mountLevelUp_test")
            .SetEventAttribute("mount", mountNameString)
            .Send((response) =>
            {
                MonoSingleton<UIDoozyBlockerController>.Get.PopupWaitShow(false);
                if (!response.HasErrors)
                {
                    // The version notifications are posted on every response without errors, even
                    // when status is not SUCCESS.
                    Notification.Post("GAMESPARKS_VERSION_META", new object[] { response.ScriptData.GetString("meta_version") });
                    Notification.Post("GAMESPARKS_VERSION_CLIENT", new object[] { response.ScriptData.GetString("client_version") });

                    string status = response.ScriptData.GetString("status");
                    // Any status other than SUCCESS leaves the local data and the UI unchanged.
                    if (status.Equals("SUCCESS"))
                    {
                        //Show popup
                        DoozyUI.UIManager.ShowNotification("MountUpgradeScreen", -1, false);
                        // Invoke schedules postUpgradeInfo instead of running it now, so it reads
                        // upgradeStats after populateStatsGrid further down this callback has
                        // rebuilt it.
                        Invoke("postUpgradeInfo", 0);
                                              
                        // Cost, cards and level are read before PlayerCloud is updated below, so
                        // UPGRADE carries the values from before the upgrade.
                        int goldUpgrade = MetaCloud.GetMountGoldToLevelUp(mountItem.level);
                        int cardsUpgrade = MetaCloud.MountCardsToLevelUp(mountItem.level);
                        int level = mountItem.level;

                        Notification.Post("UPGRADE", new object[] { mountItem.type, goldUpgrade, cardsUpgrade, level});

                        //Update values
                        updateCurrency(response, "gold");

                        // The server's mount_info and mount_level_info replace the local
                        // PlayerCloud records. SetMount then rebuilds the panel from them.
                        GSData mountInfo = response.ScriptData.GetGSData("mount_info");
                        string levelInfoJson = response.ScriptData.GetGSData("mount_level_info").JSON;
                        MountLevelData levelInfo = JsonUtility.FromJson<MountLevelData>(levelInfoJson);

                        PlayerCloud.SetMountItem(mountInfo);
                        PlayerCloud.SetMountLevelItem(levelInfo);
                        Notification.Post("UPDATE_ITEM", new object[] { mountItem });

                        MountLevelData mountLevelData = PlayerCloud.getMountLevelData(mountItem.type);
                        Debug.Log(mountLevelData.hp + " is the hp from cloud for " + this.mountNameString);

                        //update local item info
                        SetMount(mountItem.type);

                        //update currency display
                        int goldBalance = (int)response.ScriptData.GetInt("gold_balance");

                        // The response's gold_balance is posted as the new gold amount, after
                        // updateCurrency has written the same key into the wallet.
                        Notification.Post("CURRENCY_CHANGE", new object[] { new CurrencyItem(CurrencyType.Gold, goldBalance) });

                        //fill UI based off info
                        fillLocalizedText();
                        populateStatsGrid();
                        RefreshUpgradeButtonStatus();
                    }
                }
                else
                {
                    Notification.Post("GAMESPARKS_ERROR", new object[] { response });
                }
            }
            );
            
        }
        else
        {
            // When both checks fail, the not-enough-cards popup is shown rather than the gold one.
            if (upgradeBar.slider.value / upgradeBar.slider.maxValue < 1f)
            {
                MonoSingleton<DoozyHelper>.Get.ShowModalWindow("PopupNotEnoughMounts");
            }
            else
            {
                MonoSingleton<DoozyHelper>.Get.ShowModalWindow("PopupNotEnoughGold");
            }
        }
    }
    
    /// <summary>
    /// [MountSlot] Gets localized text
    /// </summary>
    public void fillLocalizedText()
    {
        upgradeLabelText.text = ScriptLocalization.Get("collections_stats/upgrade_text");
    
    }

    /// <summary>
    /// [MountSlot] Populates stats grid in upgrade popup
    /// </summary>
    public void populateStatsGrid()
    {
        // upgradeStats is replaced at the start, so an early return below leaves it empty rather
        // than holding the previous mount's values.
        upgradeStats = new Dictionary<MountInfoResource.Item, int>();
        MountLevelData md = PlayerCloud.getMountLevelData(mountNameString);

        Debug.Log("grid stat count is " + entries.Count);
        for (int i = 0; i < entries.Count; i++)
        {
            Destroy(entries[i]);
        }
        entries.Clear();

        if (mountRes == null)
        {
            Debug.Log("mountRes was null");
            return;
        }

        // md is round-tripped through JsonUtility and MiniJSON so its fields, including skills,
        // can be read as a dictionary by stat name.
        mountDict = (MiniJSON.Json.Deserialize(JsonUtility.ToJson(md)) as Dictionary<string, object>);

        if (mountDict == null)
        {
            Debug.Log("mountDict is null");
            return;
        }

        foreach (MountInfoResource.Item statInfo in mountRes.mountInfoList)
        {
            Debug.Log("DOING stat: " + statInfo.name);
            string v = "n/a";
            int roundedValue = 0;
            // skills must hold at least two entries: the first is read as the active skill and the
            // second as the passive skill.
            List<object> skillsList = mountDict["skills"] as List<object>;

            //Always go with slot ordering for skills: primaryActive, secondaryActive, passive
            object primaryActive = skillsList[0];
            object secondaryActive = skillsList[1];


            Dictionary<string, object> activeSkill = primaryActive as Dictionary<string, object>;
            Dictionary<string, object> passiveSkill = secondaryActive as Dictionary<string, object>;

            // A stat is looked up in the mount's fields if its type is "mount", in the active
            // skill if its type is "active", and otherwise matched when the passive skill's "type"
            // equals the stat name. In that last case it uses the passive skill's damage.
            if (mountDict.ContainsKey(statInfo.name) & statInfo.type == "mount")
            {
                Debug.Log("was mount");
                v = mountDict[statInfo.name].ToString();
            }
            else if (activeSkill.ContainsKey(statInfo.name) & statInfo.type == "active")
            {
                Debug.Log("was active");
                v = activeSkill[statInfo.name].ToString();
                if (statInfo.name.Equals("ability_range"))
                {
                    // ability_range is skipped entirely, so it is never formatted or added to
                    // upgradeStats.
                    continue;
                }
                if ((mountNameString.Equals("Dragon") || mountNameString.Equals("Unicorn")) && statInfo.name.Equals("effect_duration"))
                {
                    v = "n/a";
                }
                if (mountNameString.Equals("Dragon") && statInfo.name.Equals("damage"))
                {
                    // "-1" marks Dragon's active damage, which is replaced further down by a value
                    // scaled with the mount's level.
                    v = "-1";
                }
                if (activeSkill["name"].Equals("GainLifeSteal") && statInfo.name.Equals("damage"))
                {
                    v = "n/a";
                }

                if (activeSkill["name"].Equals("Pounce") && statInfo.name.Equals("cool_down"))
                {
                    // Pounce shows cooldown plus effect duration, so "8" and "2" give "10". Both
                    // casts need those fields to be strings in md.
                    v = (double.Parse((string)activeSkill[statInfo.name]) + double.Parse((string)activeSkill["effect_duration"])).ToString();
                }


            }
            else if (passiveSkill["type"].ToString() == statInfo.name && statInfo.type == "passive")
            {
                Debug.Log("was passive");
                v = passiveSkill["damage"].ToString();

            }

            Debug.Log("dictval before check: " + v);
            // "n/a", "0" and empty values are neither formatted nor added to upgradeStats.
            if (v != "n/a" && v != "0" && !string.IsNullOrEmpty(v.ToString()))
            {
                Debug.Log(md.name + " skills are " + md.passive_id + " " + md.active_id);
                Debug.Log(md.name + " stat " + statInfo.name  + " is " + v.ToString());
                // Math.Round on a decimal rounds halves to the even number, so "2.5" gives 2 and
                // "3.5" gives 4.
                roundedValue = (int)Math.Round(Convert.ToDecimal(v));
                v = roundedValue.ToString();

                if (mountNameString.Equals("Dragon") && v.Equals("-1"))
                {

                    double dragondamage = 0;
                    if (mountItem != null)
                    {
                        // 175 scaled by compoundScaling with the module's level factor and the
                        // mount level. Without mountItem the unscaled 175 is used, and the rounded
                        // value also replaces roundedValue.
                        dragondamage = GA.Modules.Mount.MountModule.compoundScaling(175, MetaCloud.GetMountModuleInfo().levelFactor, mountItem.level);
                    }
                    else
                    {
                        dragondamage = 175;
                    }
                    //set the damage here to cloud's value
                    roundedValue = (int)Math.Round(dragondamage);
                    v = Math.Round(dragondamage).ToString();
                    v += " / s";
                }

                if (statInfo.description == "time")
                {
                    v += " sec";
                }

                if (statInfo.name.Equals("damage") & statInfo.type.Equals("active") & activeSkill["damage_type"].Equals("percent"))
                {
                    v += " %";
                }

                if (mountNameString.Equals("Dragon") & statInfo.name.Equals("damage") & statInfo.type.Equals("mount"))
                {
                    v += " max";
                }

                if (statInfo.description == ("rate"))
                {
                    if (statInfo.type == "passive")
                    {
                        // Passive rate values are multiplied by 10, so "3" becomes "30 / sec".
                        // Bear and Unicorn then get the fixed text "1 / 2 sec" instead.
                        v = ((int.Parse(v)) * 10).ToString();
                    }
                    v += " / sec";
                    if (mountNameString.Equals("Bear"))
                    {
                        v = "1 / 2 sec";
                    }
                    if (mountNameString.Equals("Unicorn"))
                    {
                        v = "1 / 2 sec";
                    }
                }

                // Only roundedValue is stored, not the text with suffixes. Percent-based active
                // damage is added and then removed right away, so it never stays in upgradeStats.
                if (statInfo.upgrades == true)
                {
                    upgradeStats.Add(statInfo, roundedValue);
                    if (statInfo.name.Equals("damage") & statInfo.type.Equals("active") & activeSkill["damage_type"].Equals("percent"))
                    {
                        upgradeStats.Remove(statInfo);
                    }
                }
            }

        }

    }

    /// <summary>
    /// [MountSlot] Passes upgrade information into popup
    /// </summary>
    private void postUpgradeInfo()
    {
        // Sends the name, the upgradeStats dictionary itself and the rarity to the upgrade popup.
        // It reads mountItem, so it needs SetMount to have found an item.
        Notification.Post("UpgradePopUpInfo", new object[] { mountNameString, upgradeStats, mountItem.rarity });
    }

    /// <summary>
    /// [MountSlot] Displays the ability tooltip
    /// </summary>
    public void showActiveAbilityTooltip()
    {
        // The tooltip is keyed by the lowercased mount name and the slot "active".
        MonoSingleton<DoozyHelper>.Get.ShowModalWindow("PopupTooltip", new PopupTooltip.TooltipBundle(mountNameString.ToLower(), "active"));

    }

    /// <summary>
    /// [MountSlot] Displays the passive tooltip
    /// </summary>
    public void showPassiveAbilityTooltip()
    {
        // Same as the active tooltip but with the slot "passive".
        MonoSingleton<DoozyHelper>.Get.ShowModalWindow("PopupTooltip", new PopupTooltip.TooltipBundle(mountNameString.ToLower(), "passive"));
    }

    /// <summary>
    /// Reads "&lt;currency&gt;_balance" from the response, for example "gold_balance". Only "gold"
    /// and "gem" update anything, and any other name is just logged.
    /// </summary>
    public void updateCurrency(LogEventResponse response, string currency) {
        if (!response.HasErrors)
        {
            int balance = (int)response.ScriptData.GetInt(currency + "_balance");

            //update wallet
            if (currency == "gold")
            {
                //update gold
                Dictionary < string, object > tempWallet = PlayerCloud.GetWalletDict();
                // The balance is written into the dictionary returned by GetWalletDict under the
                // key "gold", then posted as a CURRENCY_CHANGE notification.
                tempWallet["gold"] = balance;

                CurrencyItem curItem = new CurrencyItem();
                curItem.type = CurrencyType.Gold;
                curItem.value = balance;

                Notification.Post("CURRENCY_CHANGE", new object[] { curItem });
            }
            else if (currency == "gem")
            {
                //update gems
                Dictionary<string, object> tempWallet = PlayerCloud.GetWalletDict();
                // The currency name "gem" is stored under the wallet key "gems".
                tempWallet["gems"] = balance;

                CurrencyItem curItem = new CurrencyItem();
                curItem.type = CurrencyType.Gems;
                curItem.value = balance;

                Notification.Post("CURRENCY_CHANGE", new object[] { curItem });
            }

            Debug.Log("updated currency in playercloud for: " + currency);
        }
        else
        {
            Debug.Log("failed to update " + currency);
        }
    }
}
