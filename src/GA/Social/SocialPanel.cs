/*
 * Drives the social side panel: friend rows keyed by socialId, an online counter, and the invite
 * and reward-claim buttons. Init parses the reward tiers from the invite document, registers
 * SetStatus for friend status changes, builds rows from the current friend list, and refreshes the
 * icon, counter and buttons. Later status pushes go through SetStatus, which adds or updates a row
 * and refreshes the same views. InviteFriends and ClaimInviteReward send durable GameSparks log
 * events. Only a claim's response changes local state: it marks the reward redeemed and refreshes
 * the buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using GameSparks.Api.Requests;
using LitJson;
using GA.UI;
using Prirofen.Social.Platform;

namespace GA.Social
{
    public class SocialPanel : MonoBase
    {
        public enum StatusEvent
        {
            Offline,
            Online,
            Connected,
            Disconnected
        }

        public bool showSocialPlatformName = true;

        public SocialFriendBox template;
        public Button loginButton;
        public Button claimRewardButton;
        public Button inviteButton;
        public GameObject socialControl;
        public GameObject contentContainer;
        public Image onlineStatusImage;
        public Text friendsOnlineCount;
        public Text inviteFriendCountText;

        public Sprite onlineImage;
        public Sprite offlineImage;

        /// <summary>
        /// Rows keyed by FriendInfo.socialId. Each id may appear only once, because Dictionary.Add
        /// throws on a repeat.
        /// </summary>
        Dictionary<string, SocialFriendBox> friendBoxes = new Dictionary<string, SocialFriendBox>();
        /// <summary>
        /// Running count kept by AddFriendBoxToList and SetStatus. ActiveFriendCountUpdate recounts
        /// it from the rows' toggles whenever the counter text is assigned; with 2 of 5 rows online
        /// the text reads 2/5.
        /// </summary>
        int onlineCount = 0;
        public InviteRewardMetaData rewardMetaData;

        protected override void Start()
        {
            base.Start();
            Init();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SocialManager.statusListener -= SetStatus;
        }

        void Init()
        {
            // customJSON is expected to hold an object with a rewardTable array of tier items,
            // which LitJson maps onto InviteRewardMetaData.
            rewardMetaData = JsonMapper.ToObject<InviteRewardMetaData>(SocialManager.inviteDocument.customJSON);
            // Plain assignment replaces any listener already set; OnDestroy removes it again.
            SocialManager.statusListener = SetStatus;
            
            if (template != null)
            {
                template.gameObject.SetActive(false);
            }

            socialControl.SetActive( SocialManager.Get.IsConnected() );

            if ( SocialManager.Get.IsConnected() )
            {
                loginButton.gameObject.SetActive( false );
            }

            if ( SocialManager.GetFriends().Count > 0 )
            {
                BuildFriendsList();
            }

            StatusIconUpdate();

            ActiveFriendCountUpdate();

            UpdateClaimButton();
        }

        void StatusIconUpdate()
        {
            if ( onlineStatusImage == null )
            {
                return;
            }

            if ( SocialManager.Get.IsConnected() )
            {
                onlineStatusImage.sprite = onlineImage;
            }
            else
            {
                onlineStatusImage.sprite = offlineImage;
            }
        }

        void ActiveFriendCountUpdate()
        {
            if ( friendsOnlineCount == null )
            {
                return;
            }

            onlineCount = 0;
            foreach (var friend in friendBoxes)
            {
                if ( friend.Value.IsOnline )
                {
                    onlineCount++;
                }
            }

            friendsOnlineCount.text = string.Format( "{0}/{1}", onlineCount, friendBoxes.Count );
        }

        void UpdateClaimButton()
        {
            // First claim attempt always at first index.
            int count = GetAvailableRewardIndex();
            // While an unclaimed reward is available, the claim button replaces the invite button;
            // when none is available, the invite button shows instead.
            inviteButton.gameObject.SetActive(count < 0);
            claimRewardButton.gameObject.SetActive(count >= 0);

            // show the next highest reward up
            int index = rewardMetaData.rewardTable.FindLastIndex(x => x.friendsRequired <= SocialManager.inviteDocument.friendCount) + 1;

            // FindLastIndex finds the highest tier already reached, and the tier one past it is
            // the next goal. With friendsRequired 1, 5, 10: 5 friends gives 1+1 = 2, the 10 tier;
            // 0 friends gives -1+1 = 0, the 1 tier; 12 friends gives 3, which is clamped here to
            // the last index, 2.
            index = Mathf.Clamp( index, 0, rewardMetaData.rewardTable.Count - 1 );

            inviteFriendCountText.text = string.Format(LanguageTools.Translate("main_screen_and_chest_pop_up/side_panel_invite_friends", true, false, true), SocialManager.inviteDocument.friendCount, rewardMetaData.rewardTable[index].friendsRequired);
        }

        /// <summary>
        /// Returns the index of the first reward that is not redeemed and has a rewardList, or -1
        /// when there is none or the rewards list is null. ClaimInviteReward uses the same index,
        /// so a claim always goes to the earliest pending reward.
        /// </summary>
        int GetAvailableRewardIndex()
        {
            if ( SocialManager.inviteDocument.rewards == null )
            {
                return -1;
            }

            for ( int i = 0; i < SocialManager.inviteDocument.rewards.Count; i++ )
            {
                if ( !SocialManager.inviteDocument.rewards[i].redeemed && SocialManager.inviteDocument.rewards[i].rewardList != null )
                {
                    return i;
                }
            }

            return -1;
        }

        void BuildFriendsList()
        {
            if (!SocialManager.Get.IsConnected() )
            {
                return;
            }

            onlineCount = 0;
            foreach (var friend in SocialManager.GetFriends())
            {
                AddFriendBoxToList(friend);
            }

            StatusIconUpdate();
            ActiveFriendCountUpdate();
        }

        SocialFriendBox AddFriendBoxToList(FriendInfo friendInfo)
        {
            // Copies the hidden template, so the template must be assigned. Each copy is parented
            // under the content container, reset to unit scale and activated.
            SocialFriendBox friendBox = Instantiate(template);
            friendBox.transform.SetParent(contentContainer.transform);
            friendBox.transform.localScale = Vector3.one;
            friendBox.gameObject.SetActive(true);

            friendBox.Init(friendInfo, showSocialPlatformName);
            friendBoxes.Add(friendInfo.socialId, friendBox);

            if ( friendInfo.online )
            {
                onlineCount++;
            }

            return friendBox;
        }

        bool HaveFriendBox(string socialId)
        {
            return friendBoxes.ContainsKey(socialId);
        }

        /// <summary>
        /// A status push may name a friend who has no row yet; that friend gets a new row. For a
        /// known friend, the row's toggle is updated at the end, and then the counter and status
        /// icon are refreshed.
        /// </summary>
        void SetStatus(FriendInfo friendInfo)
        {

            SocialFriendBox friendBox = null;

            if (HaveFriendBox(friendInfo.socialId))
            {
                if (friendBoxes[friendInfo.socialId].onlineStatus && !friendInfo.online)
                {
                    onlineCount--;
                }

                if (!friendBoxes[friendInfo.socialId].onlineStatus && friendInfo.online)
                {
                    onlineCount++;
                }

                friendBox = friendBoxes[friendInfo.socialId];
            }
            else
            {
                friendBox = AddFriendBoxToList(friendInfo);
                onlineCount++;
                ActiveFriendCountUpdate();
            }

            friendBox.SetOnline(friendInfo.online);
            ActiveFriendCountUpdate();
            StatusIconUpdate();
        }

        public void InviteFriends()
        {
            // The result from the platform invite callback is sent as the list entry of
            // invite_list, together with the platform name. The response is ignored.
            SocialManager.Get.InviteFriendsToApp( (result) =>
            {
                var req = new GameSparks.Api.Requests.LogEventRequest_social_appinvite();
                req.SetDurable(true)
                    .Set_invite_list(new GameSparks.Core.GSData(new Dictionary<string, object>{ { "list", result } } ))
                    .Set_platform( SocialManager.Get.Platform() );

                req.Send( (response) =>
                {
                } );
            } );
        }

        public void ClaimInviteReward()
        {
            // Claims the same reward that GetAvailableRewardIndex chose for the claim button,
            // identified by its rewardId.
            int index = GetAvailableRewardIndex();
            SocialManager.SocialReward reward = SocialManager.inviteDocument.rewards[index];

            var req = new GameSparks.Api.Requests.LogEventRequest_social_claimreward();
            req.SetDurable(true)
                .Set_reward_id(reward.rewardId);

            req.Send( (response) =>
            {
                // Local state changes only inside this callback, and
                // GSGANet.ResponseVersionHandler decides whether it runs.
                GSGANet.ResponseVersionHandler(response, () =>
                {
                    string chest = "GoldChest";
                    var rewards = reward.rewardList;

                    if (rewards == null)
                    {
                        Debug.Log("SocialPanel.ClaimInviteReward: already attempting to claim reward " + reward.rewardId);
                    }

                    Debug.Log("Deserialize object to list check " + JsonUtility.ToJson(reward));

                    // Every claimed reward is announced as a GoldChest from the friends source.
                    // The popup receives the chest name and the reward's item list.
                    Notification.Post("CHEST_EARNED", chest, "friends");
                    Notification.Post("CHEST_CLAIM", chest, rewards.ToArray(), "friends");
                    DoozyHelper.Get.ShowModalWindow("PopupChestUnlock", new PopupChestUnlock.UnlockBundle(chest, rewards));

                    // Marking the reward redeemed lets GetAvailableRewardIndex move on to the next
                    // pending reward when UpdateClaimButton runs.
                    reward.redeemed = true;
                    UpdateClaimButton();
                }, null );
            });
        }

        public class SocialCustomData
        {
            public SocialCustomData() { }

            public Dictionary<string, PrestigeItem> prestigeWallet { get; set; }
        }

        /// <summary>
        /// One reward tier from the invite document's JSON; this panel reads only friendsRequired.
        /// </summary>
        [Serializable]
        public class InviteRewardTierItem
        {
            public string id;
            public int sentRequired;
            public int joinRequired;
            public int friendsRequired;
            public string[] customCriteria;
            public string rewardId;
        }

        [Serializable]
        public class InviteRewardMetaData
        {
            public List<InviteRewardTierItem> rewardTable;
        }
    }

}
