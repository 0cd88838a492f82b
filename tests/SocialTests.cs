/*
 * Tests the friends panel and invite flow for a Facebook-logged-in player. FriendsPanel logs in
 * with the Facebook account type and two friends, builds the panel and its friend box template
 * with Scene, and adds a chest popup whose observer stores what it opens. Push sends friend status
 * script messages, which the panel's boxes and counters follow.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using DoozyUI;
using Facebook.Unity;
using GA.PopupChestUnlock;
using GA.Social;
using GameSparks.Api.Messages;
using GameSparks.Core;
using Prirofen.Social.Platform;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests
{
    /// <summary>
    /// Set by the chest popup's observer when it opens, so a test can read the bundle it received.
    /// </summary>
    private static object opened;

    private static SocialPanel FriendsPanel()
    {
        // Replaces the document's app invite message list with a single INVITES_SENT event, so
        // sending invites yields that notification.
        Boot.Start(doc => doc["messages"]["social_appinvite"] = JsonNode.Parse("[ { \"event\": \"INVITES_SENT\", \"data\": { } } ]"),
            () => PlayerPrefs.SetString("gs_account_type", LoginProcess.ACCOUNT_TYPE_FB));
        AccessToken.CurrentAccessToken = new AccessToken("fb-token");
        FB.Friends = new Dictionary<string, string> { { "f1", "Ann" }, { "f2", "Bob" } };
        Host.Run(10f);

        var panel = new GameObject("SocialPanel").AddComponent<SocialPanel>();
        panel.template = Scene.Fill(Scene.Add<SocialFriendBox>(panel, "template"));
        // The box's online status needs an Image child as its graphic, and Fill only sets the
        // script's own fields.
        panel.template.onlineStatus.graphic = Scene.Add<Image>(panel.template.onlineStatus, "check");
        panel.onlineImage = new Sprite { name = "online" };
        panel.offlineImage = new Sprite { name = "offline" };
        // Fill runs after the template and sprites are assigned, so those values are kept.
        Scene.Fill(panel);
        var window = new GameObject("PopupChestUnlock");
        window.AddComponent<UIElement>().elementName = "PopupChestUnlock";
        window.AddComponent<PopupObserver>().onOpenEvent = bundle => opened = bundle;
        Host.Step(Host.FrameTime);
        return panel;
    }

    private static void Push(string socialId, bool online)
    {
        ScriptMessage.Listener(new ScriptMessage(new GSData(new Dictionary<string, object>
        {
            { "event", SocialManager.FRIEND_STATUS },
            { "data", new Dictionary<string, object> { { "socialId", socialId }, { "userName", "Cy" }, { "displayName", "Cyrus" }, { "online", online } } }
        })));
    }

    [Fact]
    public void TheFriendsPanelShowsEachFriendAndFollowsTheirStatus()
    {
        var panel = FriendsPanel();
        Host.Step(Host.FrameTime);
        var boxes = Scene.Private<Dictionary<string, SocialFriendBox>>(panel, "friendBoxes");
        Assert.Equal(new[] { "Ann", "Bob" }, boxes.Values.Select(box => box.friendName.text));
        Assert.Equal("f1", boxes["f1"].friendIcon.sprite.name);
        // With no friend online the count reads 0/2, the own status uses the online sprite and one
        // of three invites is counted; the claim button is shown and the invite button hidden.
        Assert.Equal(new[] { "0/2", "online", "Invite friends 1/3" }, new[] { panel.friendsOnlineCount.text, panel.onlineStatusImage.sprite.name, panel.inviteFriendCountText.text });
        Assert.True(panel.socialControl.activeSelf);
        Assert.False(panel.loginButton.gameObject.activeSelf);
        Assert.Equal(new[] { true, false }, new[] { panel.claimRewardButton.gameObject.activeSelf, panel.inviteButton.gameObject.activeSelf });

        // An online push for a known friend marks its box and shows the check graphic, raising the
        // count to 1/2.
        Push("f2", true);
        Assert.True(boxes["f2"].IsOnline);
        Assert.True(boxes["f2"].onlineStatus.graphic.gameObject.activeSelf);
        Assert.Equal("1/2", panel.friendsOnlineCount.text);
        // An unknown id adds a box named by userName rather than displayName, and the count
        // becomes two online out of three.
        Push("f3", true);
        Assert.Equal("Cy", boxes["f3"].friendName.text);
        Assert.Equal("2/3", panel.friendsOnlineCount.text);
        Push("f2", false);
        Assert.Equal("1/3", panel.friendsOnlineCount.text);
    }

    [Fact]
    public void InvitesAreSentAndInviteRewardsClaimed()
    {
        var panel = FriendsPanel();
        var posted = Boot.Record(panel, "INVITES_SENT", "CHEST_EARNED", "CHEST_CLAIM");
        panel.InviteFriends();
        Host.Step(Host.FrameTime);
        Assert.Equal(new[] { "INVITES_SENT" }, posted);

        // Claiming posts the chest events, opens the chest popup with Gold and Horse, marks the
        // first invite reward redeemed and swaps the two buttons back.
        panel.ClaimInviteReward();
        Host.Step(Host.FrameTime);
        Assert.Equal(new[] { "INVITES_SENT", "CHEST_EARNED", "CHEST_CLAIM" }, posted);
        Assert.Contains("PopupChestUnlock", Boot.Open());
        Assert.Equal(new[] { "Gold", "Horse" }, ((UnlockBundle)opened).rewards.Select(reward => reward.itemId));
        Assert.True(SocialManager.inviteDocument.rewards[0].redeemed);
        Assert.Equal(new[] { false, true }, new[] { panel.claimRewardButton.gameObject.activeSelf, panel.inviteButton.gameObject.activeSelf });
    }

    [Fact]
    public void TheSelectorMovesByTheValueEachCall()
    {
        Host.Reset();
        var selector = new GameObject("selector").AddComponent<MoveSelector>();
        // Moves are relative: 120 and then -20 leave x at 100.
        selector.MoveFriendPanel(120f);
        selector.MoveFriendPanel(-20f);
        Assert.Equal(100f, selector.transform.position.x);
    }
}
