/*
 * Fills one friend row with an avatar, a name and an online toggle, all set in Init from a
 * FriendInfo. The name is userName when showSocialPlatformName is true and userName is non-empty,
 * and displayName otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

using Prirofen.Social.Platform;

namespace GA.Social
{
    public class SocialFriendBox : MonoBehaviour
    {

        public Image friendIcon;
        public Text friendName;
        public Toggle onlineStatus;

        FriendInfo myFriend;

        void Start()
        {

        }

        public void Init(FriendInfo friendInfo, bool showSocialPlatformName = false)
        {
            myFriend = friendInfo;

            StartCoroutine(SocialManager.LoadAvatar(friendInfo, friendIcon)); 

            if (friendName != null)
            {

                if (showSocialPlatformName && !string.IsNullOrEmpty(myFriend.userName))
                {
                    friendName.text = myFriend.userName;
                }
                else
                {
                    friendName.text = myFriend.displayName;
                }

            }

            SetOnline(myFriend.online);

            // When the component is disabled or the friend has a portrait, the sprite is taken
            // straight from FriendInfo; otherwise another avatar load is started.
            if (!enabled || myFriend.portrait != null)
            {
                friendIcon.sprite = myFriend.portrait;
            }
            else
            {
                StartCoroutine(SocialManager.LoadAvatar(friendInfo, friendIcon));
            }
        }

        public void SetOnline(bool isOnline)
        {
            if (this.onlineStatus != null)
            {
                onlineStatus.isOn = isOnline;
                // The checkmark graphic is hidden as well, so an offline friend shows no mark; if
                // no toggle is assigned the call does nothing.
                onlineStatus.graphic.gameObject.SetActive(isOnline);
            }
        }

        public bool IsOnline { get { return onlineStatus.isOn; } }
    }
}
