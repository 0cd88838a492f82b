/*
 * Tests the beast collection screens against a booted game: the slot grid, the details panel with
 * its upgrades and potion slots, and the popup that shows one beast. LoggedIn edits the server
 * document so Bear has 6 xp, Horse carries a new tag, and the level-up and equip events answer
 * with success. It then registers the icon names the assertions compare. Details and Slot wire by
 * hand the parts of a panel or slot that the tests read. Each test drives the UI through clicks,
 * Notification posts or direct writes to PlayerCloud, then checks texts, sprite names and posted
 * event names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using DoozyUI;
using GA;
using GA.UI;
using Prirofen.Gamesparks.Modules.Inventory;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CollectionTests
{
    /// <summary>
    /// The grid order the tests expect, which the test names as owned, then reachable, then locked
    /// beasts; Details also builds one image pair and one model per name.
    /// </summary>
    private static readonly string[] Mounts = { "Wolf", "Bear", "Horse", "Dragon" };

    /// <summary>
    /// Server answer to the level-up call: gold balance 1230, Bear at level 2, and level stats
    /// whose hp of 650 and active cool_down of 11 show up in the upgrade popup data.
    /// </summary>
    private const string LevelUp = @"{ ""status"": ""SUCCESS"", ""meta_version"": ""3.2.0"", ""client_version"": ""1.0.0"", ""gold_balance"": 1230,
        ""mount_info"": { ""type"": ""Bear"", ""rarity"": 0.4, ""level"": 2, ""xp"": 6, ""owned"": true },
        ""mount_level_info"": { ""name"": ""Bear"", ""group"": ""Tank"", ""attack_speed"": ""1.2"", ""body_width"": ""1"", ""hp"": ""650"", ""damage"": ""32"",
            ""attack_angle"": ""60"", ""range"": ""2"", ""attack_as_fraction"": ""false"", ""ability_format"": ""duration"", ""move_speed"": ""5.5"",
            ""skills"": [ { ""id"": ""14"", ""name"": ""Roar"", ""type"": ""active"", ""damage"": ""0"", ""damage_type"": ""none"", ""effect_duration"": ""3"", ""cool_down"": ""11"" },
                        { ""id"": ""13"", ""name"": ""Regen"", ""type"": ""regen"", ""damage"": ""2"", ""damage_type"": ""none"", ""effect_duration"": ""0"", ""cool_down"": ""0"" } ] } }";

    /// <summary>
    /// Boots with the edited document, runs ten seconds of host time and returns an IconResource
    /// holding the mount names plus the rarity, potion, default and division icons.
    /// </summary>
    private static IconResource LoggedIn()
    {
        Boot.Start(doc =>
        {
            doc["events"]["retrieve_player_bundle"]["bundle"]["mounts"]["Bear"]["xp"] = 6;
            doc["events"]["retrieve_player_bundle"]["bundle"]["new_tags"]["tags_mounts"].AsArray().Add("Horse");
            doc["events"]["mountLevelUp_test"] = JsonNode.Parse(LevelUp);
            doc["events"]["battle_consumable_equip"] = JsonNode.Parse("{ \"status\": \"SUCCESS\", \"meta_version\": \"3.2.0\", \"client_version\": \"1.0.0\" }");
        });
        Host.Run(10f);
        return Scene.Icons(Mounts.Concat(new[] { "collections_rarity_common", "collections_rarity_rare", "collections_rarity_mythic",
            "potion_heal", "potion_speed", "default_item", "division_2", "division_4" }).ToArray());
    }

    private static MountDetailsPanel Details(IconResource icons)
    {
        var details = Scene.Fill(new GameObject("MountDetailsPanel").AddComponent<MountDetailsPanel>());
        details.mountImages = Mounts.Select(name => new MountDetailsPanel.NameImagePair { name = name }).ToArray();
        details.modelResource = new ModelResource();
        foreach (var name in Mounts)
        {
            details.modelResource.modelList.Add(new ModelResource.Item { name = name, prefab = new GameObject(name + "Model") });
        }
        details.upgradeBar = Scene.Fill(Scene.Add<MountXPSlider>(details, "upgradeBar"));
        details.upgradeBar.slider = details.LevelSlider;
        details.spinModelController = Scene.Add<SpinModelOnSwipe>(details, "spin");
        details.slotManager = Scene.Fill(Scene.Add<EquipSlotManager>(details, "slots"));
        details.iconRes = icons;
        details.mountRes = new MountInfoResource();
        // Three stat entries: hp and the active cool_down are marked as upgrading and regen is
        // not, matching the two values, 650 and 11, the upgrade data is expected to hold.
        details.mountRes.mountInfoList.Add(new MountInfoResource.Item { name = "hp", type = "mount", upgrades = true });
        details.mountRes.mountInfoList.Add(new MountInfoResource.Item { name = "cool_down", type = "active", description = "time", upgrades = true });
        details.mountRes.mountInfoList.Add(new MountInfoResource.Item { name = "regen", type = "passive", description = "rate" });
        return details;
    }

    /// <summary>
    /// The constraint lets the same builder make a grid slot or a MountPopUp, which derives from
    /// MountSlot.
    /// </summary>
    private static T Slot<T>(IconResource icons) where T : MountSlot
    {
        var slot = Scene.Fill(new GameObject(typeof(T).Name).AddComponent<T>());
        slot.LevelSlider.AddComponent<Slider>();
        slot.ExpBarFill.AddComponent<Image>();
        slot.mountIconImage = Scene.Add<IconImage>(slot, "icon");
        slot.iconRes = icons;
        return slot;
    }

    [Fact]
    public void TheGridShowsOwnedThenReachableThenLockedBeasts()
    {
        var icons = LoggedIn();
        var manager = new GameObject("MountSlotManager").AddComponent<MountSlotManager>();
        var template = Slot<MountSlot>(icons);
        manager.MountSlotTemplatePrefab = template.gameObject;
        manager.iconRes = icons;
        manager.mountDetails = template.detailsPanel = Details(icons);
        Scene.Fill(manager);
        Host.Step(Host.FrameTime);

        // Init builds one slot per mount; the slots are read back from the manager's private list
        // in creation order.
        manager.Init();
        Host.Step(Host.FrameTime);
        var slots = Scene.Private<List<GameObject>>(manager, "MountSlotList").Select(go => go.GetComponent<MountSlot>()).ToList();
        Assert.Equal(Mounts, slots.Select(slot => slot.mountType));
        // Wolf shows level 4, 9 of 20 xp and the heal potion; Bear still has its new tag and a
        // level-up arrow.
        Assert.Equal(new[] { "4", "9", "/20", "rarity_border_1_common", "potion_heal" }, new[] { slots[0].MountLevel.text,
            slots[0].mountCurrentXPText.text, slots[0].mountLevelUpText.text, slots[0].RarityFrame.sprite.name, slots[0].equipIconImage.sprite.name });
        Assert.Equal(new[] { false, true }, new[] { slots[0].newObj.activeSelf, slots[1].newObj.activeSelf });
        Assert.True(slots[1].LvlUpArrow.activeSelf);
        // Horse is reachable, with a grey frame but a working stats button; Dragon is locked until
        // division 4 and shows that icon.
        Assert.Equal("rarity_border_0_grayscale", slots[2].RarityFrame.sprite.name);
        Assert.True(slots[2].StatsButton.interactable);
        Assert.Equal("Unlocks in division 4", slots[3].UnlockDivisionText.text);
        Assert.False(slots[3].StatsButton.interactable);
        Assert.Equal("division_4", slots[3].UnlockDivisionImage.sprite.name);

        // After 0.6 s the details panel shows the first beast.
        Host.Run(0.6f);
        Assert.Equal("WOLF", manager.mountDetails.mountName.text);

        // Changing xp and posting UPDATE_ITEM is expected to refresh both slots' xp texts (Wolf
        // 14, Bear 4); the equip post moves Wolf to consumable 2, the speed potion.
        PlayerCloud.GetMountItem("Wolf").xp = 30;
        PlayerCloud.GetMountItem("Bear").xp = 5;
        Notification.Post("UPDATE_ITEM", PlayerCloud.GetMountItem("Wolf"));
        Notification.Post("CHANGE_MOUNTSLOT_EQUIP", "Wolf", 2);
        Assert.Equal(new[] { "14", "4" }, new[] { slots[0].mountCurrentXPText.text, slots[1].mountCurrentXPText.text });
        Assert.Equal(new[] { 2, 0 }, new[] { slots[0].equippedConsumableID, slots[1].equippedConsumableID });
        Assert.Equal("potion_speed", slots[0].equipIconImage.sprite.name);

        // Clicking a slot clears its new tag both on screen and in NewTagger and shows that beast
        // in the details panel.
        slots[1].OnClick();
        Assert.False(slots[1].newObj.activeSelf);
        Assert.False(NewTagger.HasTag("tags_mounts", "Bear"));
        Assert.Equal("BEAR", manager.mountDetails.mountName.text);

        Assert.True(slots[2].newObj.activeSelf);
        slots[2].OnClick();
        Assert.False(NewTagger.HasTag("tags_mounts", "Horse"));
        Assert.Equal("HORSE", manager.mountDetails.mountName.text);
    }

    [Fact]
    public void TheDetailsPanelShowsAMountAndUpgradesIt()
    {
        var icons = LoggedIn();
        var details = Details(icons);
        Scene.Windows("PopupNotEnoughMounts", "PopupNotEnoughGold", "MountUpgradeScreen");
        Host.Step(Host.FrameTime);
        // Wolf at 9 of 20 xp: the slider reads 9 / 20 = 0.45, the upgrade button is not
        // interactable, and the 150 gold price has a green channel of 1.
        details.SetMount("Wolf");

        Assert.Equal(new[] { "WOLF", "DAMAGE", "320", "45", "1.2/sec", "30", "8", "5", "Common", ".Lvl 4", "9/20", "150" }, new[] {
            details.mountName.text, details.mountArchetype.text, details.hpText.text, details.damageText.text, details.atkSpeedText.text,
            details.abilityDamageText.text, details.abilityCDText.text, details.moveSpeedText.text, details.mountRarity.text,
            details.mountLevel.text, details.upgradeBar.textProgress.text, details.goldToUpgrade.text });
        Assert.Equal(0.45f, details.LevelSlider.value, 3);
        Assert.False(details.upgradeMount.interactable);
        Assert.Equal(1f, details.goldToUpgrade.color.g);

        // Clicking upgrade without enough xp opens PopupNotEnoughMounts.
        details.onClickUpgradeMount();
        Assert.Contains("PopupNotEnoughMounts", Boot.Open());

        // Records the upgrade flow for Bear and keeps the last UpgradePopUpInfo event so its stat
        // table can be read.
        var posted = Boot.Record(details, "UPGRADE", "UPDATE_ITEM", "CURRENCY_CHANGE", "UpgradePopUpInfo");
        EventInfo upgradeInfo = null;
        Notification.AddListener("UpgradePopUpInfo", info => upgradeInfo = info, details);
        details.SetMount("Bear");
        Assert.True(details.upgradeMount.interactable);
        details.onClickUpgradeMount();
        // Two frames are stepped before checking; the gold, level and hp then match the LevelUp
        // answer.
        Host.Step(Host.FrameTime);
        Host.Step(Host.FrameTime);
        Assert.Equal(new[] { "UPGRADE", "CURRENCY_CHANGE", "UPDATE_ITEM", "CURRENCY_CHANGE", "UpgradePopUpInfo" }, posted);
        Assert.Contains("MountUpgradeScreen", Boot.Open());
        Assert.Equal(1230, PlayerCloud.GetCurrency("Gold"));
        Assert.Equal(2, PlayerCloud.GetMountItem("Bear").level);
        Assert.Equal("650", PlayerCloud.getMountLevelData("Bear").hp);
        Assert.Equal(".Lvl 3", details.mountLevel.text);
        // Argument 1 of the event maps each upgrading stat entry to its new value.
        var upgradeStats = upgradeInfo.Get<Dictionary<MountInfoResource.Item, int>>(1);
        Assert.Equal(new[] { 650, 11 }, upgradeStats.Values);

        // With 10 gold, below the price, and 16 xp, the price colour loses its green channel and
        // the click opens PopupNotEnoughGold.
        PlayerCloud.GetWalletDict()["gold"] = 10;
        PlayerCloud.GetMountItem("Bear").xp = 16;
        details.SetMount("Bear");
        Assert.Equal(0f, details.goldToUpgrade.color.g);
        details.onClickUpgradeMount();
        Assert.Contains("PopupNotEnoughGold", Boot.Open());
    }

    [Fact]
    public void PotionsAreEquippedOnTheShownMount()
    {
        var icons = LoggedIn();
        var details = Details(icons);
        Host.Step(Host.FrameTime);
        details.SetMount("Wolf");
        var posted = new List<string>();
        foreach (var name in new[] { "SLOT_UNEQUIP", "EQUIP_TEXT", "CHANGE_MOUNTSLOT_EQUIP" })
        {
            // Each entry joins the event's arguments, so the log shows both the order of posts and
            // their values.
            Notification.AddListener(name, info => posted.Add(name + " " + string.Join(",", Enumerable.Range(0, info.Count).Select(info.Get))), details);
        }

        // Equipping potion 2 succeeds once and is refused when repeated; clicking unowned potion 1
        // is then expected to post the same three kinds of event for it.
        Assert.True(details.equipConsumable(2));
        Assert.False(details.equipConsumable(2));
        details.clickUnownedConsumable(1);
        Assert.Equal(new[] { "SLOT_UNEQUIP 1", "EQUIP_TEXT 2,1", "CHANGE_MOUNTSLOT_EQUIP Wolf,2", "SLOT_UNEQUIP 2", "EQUIP_TEXT 1,0", "CHANGE_MOUNTSLOT_EQUIP Wolf,1" }, posted);
        Assert.Equal(1, ConsumableModule.GetEquipedBattleConsumable(2).IndexId);

        var tooltip = new GameObject("PopupTooltip");
        tooltip.AddComponent<UIElement>().elementName = "PopupTooltip";
        object bundle = null;
        // The tooltip observer keeps what the window is opened with; the passive ability tooltip
        // passes a TooltipBundle whose ability is "passive".
        tooltip.AddComponent<PopupObserver>().onOpenEvent = opened => bundle = opened;
        details.showPassiveAbilityTooltip();
        Assert.Equal("passive", ((PopupTooltip.TooltipBundle)bundle).ability);
    }

    [Fact]
    public void TheBeastPopupShowsTheBundleItIsOpenedWith()
    {
        var icons = LoggedIn();
        var popup = Slot<MountPopUp>(icons);
        popup.gameObject.AddComponent<UIElement>().elementName = "PopupMount";
        popup.popup = popup.gameObject.AddComponent<PopupObserver>();
        popup.popup.element = popup.GetComponent<UIElement>();
        popup.PopUpMountStats = Scene.Add<MountStatsScreen>(popup, "stats");
        var row = Scene.Fill(Scene.Add<MountStatsData>(popup.PopUpMountStats, "hp"));
        row.statNameString = "hp";
        popup.PopUpMountStats.rows = new[] { row };
        popup.EquipSlotManager = Scene.Fill(Scene.Add<EquipSlotManager>(popup, "slots"));
        Host.Step(Host.FrameTime);

        // The popup is opened once with a bundle object and once with the same bundle as JSON
        // text; both must fill the stats row, rarity, level, icon and equip icon.
        DoozyHelper.Get.ShowModalWindow("PopupMount", new MountPopUp.MountStatBundle(popup.PopUpMountStats, "Wolf", false));
        Assert.Equal(new[] { "320", "Health", "Common", "4", "Wolf", "potion_heal" }, new[] { row.statRating.text, row.statName.text,
            popup.rarityText.text, popup.MountLevel.text, popup.mountIconImage.GetComponent<Image>().sprite.name, popup.EquipSlotManager.equipIcon.sprite.name });

        popup.GetComponent<UIElement>().Hide(false);
        // The true flag shows Horse as not owned: rarity "?" and the disabled icon.
        DoozyHelper.Get.ShowModalWindow("PopupMount", JsonUtility.ToJson(new MountPopUp.MountStatBundle(popup.PopUpMountStats, "Horse", true)));
        Assert.Equal(new[] { "280", "?", "Horse_disabled" }, new[] { row.statRating.text, popup.rarityText.text, popup.mountIconImage.GetComponent<Image>().sprite.name });

        popup.GetComponent<UIElement>().Hide(false);
        // Text that is not valid JSON leaves the popup closed.
        DoozyHelper.Get.ShowModalWindow("PopupMount", "{ not json");
        Assert.False(popup.GetComponent<UIElement>().isVisible);
    }
}
