/*
 * Drives the battle-side UI against a booted game: the chest slots, the reward popup shown after a
 * match, and the game-starting countdown. Each test boots with Boot.Start, sometimes editing the
 * server document first, and runs ten seconds of host time. It then builds its component with the
 * Scene helpers and steps one frame before asserting. State is changed either by writing into the
 * player's cloud dictionaries or by posting Notification events. The tests read back texts, sprite
 * names, active flags and the window names Boot.Open reports as opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using DoozyUI;
using GA;
using GA.Network;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests
{
    /// <summary>
    /// Builds chest slot number index and adds what the assertions read: a Text on the price
    /// object, a ChestTimer sharing the slot's timer text, and two sprites whose names the tests
    /// compare against.
    /// </summary>
    private static BattleChest ChestSlot(int index)
    {
        var slot = new GameObject("BattleChest" + index).AddComponent<BattleChest>();
        slot.index = index;
        Scene.Fill(slot);
        slot.PriceText.AddComponent<Text>();
        slot.chestTimer = slot.ChestTimer.AddComponent<ChestTimer>();
        slot.chestTimer.timerText = slot.timerText;
        slot.ChestSilver = new Sprite { name = "silver" };
        slot.ChestGold = new Sprite { name = "gold" };
        return slot;
    }

    /// <summary>
    /// Returns the cloud entry for chest index as a dictionary; the tests write keys into it and
    /// expect the slots to follow, so the edits must land on the entry the game reads.
    /// </summary>
    private static Dictionary<string, object> Chest(int index)
    {
        return (Dictionary<string, object>)PlayerCloud.GetBattleChestArray()[index];
    }

    [Fact]
    public void ChestSlotsFollowTheirTimersAndPrices()
    {
        Boot.Start();
        Host.Run(10f);
        Scene.Windows("PopupMiniChestTimerUnlock");
        var slots = Enumerable.Range(0, 3).Select(ChestSlot).ToArray();
        Host.Step(Host.FrameTime);
        // At the start, slots 0 and 1 show Unlock, slot 2 has its chest object hidden, and slot 1
        // uses the gold sprite.
        Assert.Equal(new[] { true, true }, slots.Take(2).Select(slot => slot.Unlock.activeSelf));
        Assert.False(slots[0].PayToOpenPrice.activeSelf);
        Assert.False(slots[2].unityChest.activeSelf);
        Assert.Equal("gold", slots[1].ChestImage.sprite.name);

        // Puts chest 1 on a timer 31 minutes ahead, in Unix milliseconds, then posts the start
        // event for that index; with that remainder the timer text is expected to start with
        // "00:3".
        Chest(1)["openDateTime"] = DateTimeOffset.UtcNow.AddMinutes(31).ToUnixTimeMilliseconds();
        Notification.Post("CHEST_START_TIMER", 1);
        Host.Run(0.2f);
        // Expected prices are 12 for slot 0 and 3 for slot 1; once a timer runs, neither slot
        // shows Unlock, and slot 0's price starts with a green channel of 1.
        Assert.Equal(new[] { "12", "3" }, slots.Take(2).Select(slot => slot.priceText.text));
        Assert.Equal(new[] { false, false }, slots.Take(2).Select(slot => slot.Unlock.activeSelf));
        Assert.StartsWith("00:3", slots[1].timerText.text);
        Assert.Equal(1f, slots[0].priceText.color.g);

        // With 5 gems, fewer than slot 0's price of 12, that price loses its green channel; chest
        // 1's open time is set one second in the past, so it should offer opening in place of a
        // price.
        PlayerCloud.GetWalletDict()["gems"] = 5;
        Chest(1)["openDateTime"] = DateTimeOffset.UtcNow.AddSeconds(-1).ToUnixTimeMilliseconds();
        Host.Run(0.2f);
        Assert.Equal(0f, slots[0].priceText.color.g);
        Assert.True(slots[1].PayToOpenOpen.activeSelf);
        Assert.False(slots[1].PayToOpenPrice.activeSelf);

        // isOpened plus an openDateTime of -1 marks chest 1 as claimed before CHEST_CLAIM is
        // posted; the checks that follow, with no host step, expect the slot to hide its chest and
        // slot 0 to show Unlock again at once.
        Chest(1)["isOpened"] = true;
        Chest(1)["openDateTime"] = -1;
        Notification.Post("CHEST_CLAIM", "ChestGold", new GA.PopupChestUnlock.ChestRewardItem[0], "battle", 0L, 1);
        Assert.False(slots[1].unityChest.activeSelf);
        Assert.True(slots[0].Unlock.activeSelf);

        // Records BUTTON_GROUP_DISABLE posts so the test can check that opening the popup posts it
        // exactly once.
        var posted = Boot.Record(slots[0], "BUTTON_GROUP_DISABLE");
        slots[0].openBattleChestPopUp();
        Assert.Single(posted);
        Assert.Contains("PopupMiniChestTimerUnlock", Boot.Open());
    }

    /// <summary>
    /// Builds the reward popup with eight named icons, a 600-wide main slider and previous/next
    /// anchors at -100 and 100, registers the NewDivision window, and sets HasReward on the local
    /// player, which the tests expect to show the reward chest.
    /// </summary>
    private static CombinedRewardPopup RewardPopup()
    {
        var popup = Scene.Fill(new GameObject("CombinedRewardPopup").AddComponent<CombinedRewardPopup>());
        popup.icons = Scene.Icons("division_0", "division_1", "division_2", "division_3", "arena_1", "arena_2", "chest_silver", "chest_gold");
        popup.UiElement.elementName = popup.UiElement.name = "RewardPopUp";
        popup.animatedUiComponents = new UIElement[0];
        ((RectTransform)popup.mainSlider.transform).sizeDelta = new Vector2(600, 40);
        popup.anchorPrevious.anchoredPosition = new Vector2(-100, 0);
        popup.anchorNext.anchoredPosition = new Vector2(100, 0);
        Scene.Windows("NewDivision");
        PhotonNetwork.Instance.LocalPlayer.HasReward = true;
        Host.Step(Host.FrameTime);
        return popup;
    }

    [Fact]
    public void TheRewardPopupFillsTheBarAndGoesBackToTheMenu()
    {
        Boot.Start();
        Host.Run(10f);
        var popup = RewardPopup();
        var output = Boot.Output();
        // Setting a RewardScene starts the popup; the first checks run before any host time
        // passes.
        BattleSceneManager.Instance.SetScene(new RewardScene());

        Assert.True(popup.mainSlider.gameObject.activeSelf);
        Assert.False(popup.firstSlider.gameObject.activeSelf);
        Assert.Equal(new[] { "division_1", "division_2", "arena_1", "arena_2" }, new[] { popup.lastDivLogo, popup.nextDivLogo, popup.lastArena, popup.nextArena }.Select(image => image.sprite.name));
        Assert.Equal(new[] { "500", "30" }, new[] { popup.fans.text, popup.fanChange.text });
        Assert.True(popup.rewardChest.activeSelf);
        // Worked numbers: the bar sits at 200/600 while 500 fans are shown and at 230/600 once 530
        // are shown, so both expected values equal (fans − 300) / 600 on the 600-wide bar.
        Assert.Equal(200f / 600, popup.mainSlider.value, 3);

        // After half a second the bar has not moved; after 3.5 seconds in all, the count has
        // reached 500 + 30 and no division-up particles play.
        Host.Run(0.5f);
        Assert.Equal(200f / 600, popup.mainSlider.value, 3);
        Host.Run(3f);
        Assert.Equal("530", popup.fans.text);
        Assert.Equal(230f / 600, popup.mainSlider.value, 3);
        Assert.False(popup.divisionUpParticles.isPlaying);

        // Continue hides the popup, loads MainMenu, and is expected to print the Photon disconnect
        // line into the captured console output.
        popup.OnContinueButton();
        Assert.False(popup.UiElement.isVisible);
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Contains("PhotonNetwork.Disconnect kNone", output.ToString());
    }

    [Fact]
    public void CrossingIntoTheNextDivisionGlowsOnceAndShowsTheNewDivision()
    {
        // Prestige 820 with a gain of 40 starts the bar at 780; the test expects this gain to
        // cross into the next division.
        Boot.Start(doc => doc["events"]["retrieve_player_bundle"]["bundle"]["prestige_wallet"]["free_for_all"] =
            JsonNode.Parse("{ \"prestige\": 820, \"difference\": 40, \"highestValue\": 820 }"));
        Host.Run(10f);
        var popup = RewardPopup();
        BattleSceneManager.Instance.SetScene(new RewardScene());
        Host.Run(4f);

        // After four seconds the particles play and all three next-division glows are visible.
        Assert.True(popup.divisionUpParticles.isPlaying);
        Assert.True(new[] { popup.nextDivGlowAnimatedElement, popup.nextPointGlowAnimatedElement, popup.nextArenaGlowAnimatedElement }.All(glow => glow.isVisible));

        // With a division crossed, Continue opens NewDivision and the reward window is no longer
        // in the opened list.
        popup.OnContinueButton();
        Assert.Contains("NewDivision", Boot.Open());
        Assert.DoesNotContain("RewardPopUp", Boot.Open());
    }

    [Fact]
    public void TheTopDivisionShowsTheLastSliderBetweenTheLastTwoThresholds()
    {
        // Prestige 1300 is expected to be the top division, so only the last slider shows,
        // spanning division_2 to division_3.
        Boot.Start(doc => doc["events"]["retrieve_player_bundle"]["bundle"]["prestige_wallet"]["free_for_all"] =
            JsonNode.Parse("{ \"prestige\": 1300, \"difference\": 30, \"highestValue\": 1300 }"));
        Host.Run(10f);
        var popup = RewardPopup();
        BattleSceneManager.Instance.SetScene(new RewardScene());

        Assert.Equal(new[] { false, false, true }, new[] { popup.firstSlider, popup.mainSlider, popup.lastSlider }.Select(slider => slider.gameObject.activeSelf));
        Assert.Equal(new[] { "division_2", "division_3" }, new[] { popup.lastDivLogo, popup.nextDivLogo }.Select(image => image.sprite.name));
        // Worked numbers: 1300 − 30 = 1270 fans at the start gives 570/500, and 1300 at the end
        // gives 600/500, both equal to (fans − 700) / 500.
        Assert.Equal(570f / 500, popup.lastSlider.value, 3);
        Host.Run(4f);
        Assert.Equal("1300", popup.fans.text);
        Assert.Equal(600f / 500, popup.lastSlider.value, 3);
    }

    [Fact]
    public void TheTutorialAndTheMatchDataShowTheirValues()
    {
        Boot.Start();
        Host.Run(10f);
        var popup = RewardPopup();
        // In the tutorial setup the 30 lands in fanChange and the 50 in fans; the first slider
        // shows, no reward chest appears, and the popup opens under the name RewardPopUp.
        popup.Setup_Tutorial(false, 30, 50);
        Assert.True(popup.firstSlider.gameObject.activeSelf);
        Assert.False(popup.rewardChest.activeSelf);
        Assert.Equal(new[] { "50", "30", "division_0", "division_1" }, new[] { popup.fans.text, popup.fanChange.text, popup.lastDivLogo.sprite.name, popup.nextDivLogo.sprite.name });
        Assert.Contains("RewardPopUp", Boot.Open());

        // SetData maps the chest name ChestGold to the chest_gold icon, shows the earned gold as
        // text and turns on the full-chest overlay.
        popup.SetData(new RewardData { chestName = "ChestGold", earnedGold = 120, isChestFull = true });
        Assert.Equal(new[] { "chest_gold", "120" }, new[] { popup.chest.sprite.name, popup.gold.text });
        Assert.True(popup.fullChestOverlay.isVisible);
    }

    /// <summary>
    /// Boots, gives the local player a fresh room, and builds the starting popup with a hidden
    /// UIElement named Popup/GameStarting whose in and out animation events call OnOpen and
    /// OnClose, so the popup's handlers run when the window animates.
    /// </summary>
    private static PopupGameStarting GameStarting()
    {
        Boot.Start();
        Host.Run(10f);
        PhotonNetwork.Instance.LocalRoom = new GARoom();
        var popup = Scene.Fill(new GameObject("PopupGameStarting").AddComponent<PopupGameStarting>());
        var element = Scene.Add<UIElement>(popup, "Popup/GameStarting");
        element.elementName = "Popup/GameStarting";
        element.onInAnimationsFinish.AddListener(popup.OnOpen);
        element.onOutAnimationsFinish.AddListener(popup.OnClose);
        element.gameObject.SetActive(false);
        Host.Step(Host.FrameTime);
        return popup;
    }

    [Fact]
    public void APreparedMatchCountsDownAndLoadsTheMatch()
    {
        var popup = GameStarting();
        // PrepareToPlay is expected to post MATCH_SEARCH_FOUND and then BUTTON_GROUP_DISABLE, in
        // that order, within one frame.
        var posted = Boot.Record(popup, "MATCH_SEARCH_FOUND", "BUTTON_GROUP_DISABLE");
        PhotonMatchmaking.Instance.PrepareToPlay();
        Host.Step(Host.FrameTime);
        Assert.Equal(new[] { "MATCH_SEARCH_FOUND", "BUTTON_GROUP_DISABLE" }, posted);
        Assert.Equal("Game starts in 5", popup.bannerText.text);

        // Worked numbers: after 1.01 s the text reads 4 and after 4.51 s it reads 1, so the shown
        // count is 5 minus the elapsed time, rounded up; at 5.51 s the match loading scene is
        // active.
        Host.Run(1.01f);
        Assert.Equal("Game starts in 4", popup.bannerText.text);
        Host.Run(3.5f);
        Assert.Equal("Game starts in 1", popup.bannerText.text);
        Host.Run(1f);
        Assert.Equal("MatchLoadingScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PlayersJoiningAndLeavingChangeTheCountdown()
    {
        var popup = GameStarting();
        // Two joined players do not open the popup; the third does, with a 10-second count.
        PhotonNetwork.Instance.Join(new GAPlayer());
        PhotonNetwork.Instance.Join(new GAPlayer());
        Assert.DoesNotContain("Popup/GameStarting", Boot.Open());
        PhotonNetwork.Instance.Join(new GAPlayer());
        Host.Step(Host.FrameTime);
        Assert.Equal("Game starts in 10", popup.bannerText.text);

        // Worked numbers: a leave at 2.5 s closes the popup, and ten seconds later the text still
        // reads 8, the 7.5 s left at closing rounded up, and no match loads.
        Host.Run(2.5f);
        PhotonNetwork.Instance.Leave(new GAPlayer());
        Assert.DoesNotContain("Popup/GameStarting", Boot.Open());
        Host.Run(10f);
        Assert.Equal("Game starts in 8", popup.bannerText.text);
        Assert.NotEqual("MatchLoadingScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // PrepareToPlay reopens the popup and restarts the count from 5, replacing the paused one.
        PhotonMatchmaking.Instance.PrepareToPlay();
        Assert.Contains("Popup/GameStarting", Boot.Open());
        Host.Step(Host.FrameTime);
        Assert.Equal("Game starts in 5", popup.bannerText.text);
    }

    [Fact]
    public void ACancelledMatchHidesThePopup()
    {
        // Cancelling right after PrepareToPlay closes the popup, and six seconds, more than the
        // 5-second count, pass without loading the match.
        GameStarting();
        PhotonMatchmaking.Instance.PrepareToPlay();
        Assert.Contains("Popup/GameStarting", Boot.Open());
        PhotonMatchmaking.Instance.CancelMatch();
        Assert.DoesNotContain("Popup/GameStarting", Boot.Open());
        Host.Run(6f);
        Assert.NotEqual("MatchLoadingScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
