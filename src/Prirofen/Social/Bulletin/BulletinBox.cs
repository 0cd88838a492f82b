/*
 * Shows one bulletin post and carries out its button actions. Init copies each display item of the
 * post into the inspector-linked widget whose itemId equals the item's uiId, and skips items
 * without a link. ButtonClicked runs every action tied to the clicked button, in list order.
 * Actions that confirm or claim also send a durable GameSparks event and hide the post.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Requests;
using Prirofen.Gamesparks.Modules.Bulletin;
using GA.UI;

namespace Prirofen.Social.Bulletin
{
    public class BulletinBox : MonoBehaviour
    {
        [SerializeField]
        List<DisplayItemReference> displayItemLinks;
        BulletinPost myPost;
        // Set on a popup window's box only; a board box is initialised by BulletinPanel.
        public PopupObserver popup;

        // Use this for initialization
        void Start()
        {
            if (popup != null)
            {
                // The popup passes its payload as an object, so the payload must be a
                // BulletinPost. This assignment replaces any handler already set on the popup.
                popup.onOpenEvent = (post) => Init((BulletinPost)post);
            }
        }

        public void Init(BulletinPost post)
        {
            myPost = post;
            ProcessDisplayItems();
        }

        void ProcessDisplayItems()
        {
            foreach (DisplayItem setting in myPost.displayItems)
            {
                DisplayItemReference match = displayItemLinks.Find(x => x.itemId.Equals(setting.uiId));
                if (match != null)
                {
                    match.displayItem.SetItem(setting);
                }
            }
        }

        public void ButtonClicked(string button)
        {
            // Several actions may share one buttonId, and all of them run. An action name not
            // listed in the switch is ignored.
            List<PostAction> acts = myPost.actions.FindAll(x => x.buttonId.Equals(button));
            foreach (PostAction act in acts)
            {
                switch (act.action)
                {
                    case "nothing":
                        break;
                    case "confirm":
                        NetAction(act);
                        myPost.hide = true;
                        break;
                    case "openpopup":
                        OpenPopup(act);
                        break;
                    case "changescreen":
                        break;
                    case "claimreward":
                        NetAction(act);
                        myPost.hide = true;
                        break;
                    case "url":
                        Application.OpenURL(act.content);
                        break;
                }
            }
        }

        void NetAction(PostAction action)
        {
            var req = new LogEventRequest_bulletin_actionhandler();
            req.SetDurable(true)
                .Set_post_id(myPost.postId)
                .Set_button_id(action.buttonId)
                .Set_action(action.action);

            // The post leaves BulletinModule.Posts only when the response arrives; until then, its
            // hide flag keeps it from being offered as a popup.
            req.Send((response) =>
            {
                BulletinModule.Posts.Remove(myPost);
            });
        }

        void OpenPopup(PostAction action)
        {
            // content must be JSON with prefabName and content fields; the inner content string is
            // passed to the modal unchanged.
            PopupContentModel contentModel = JsonUtility.FromJson<PopupContentModel>(action.content);
            DoozyHelper.Get.ShowModalWindow(contentModel.prefabName, contentModel.content);
        }

        [System.Serializable]
        class DisplayItemReference
        {
            public string itemId;
            public BulletinDisplayItem displayItem;
        }

        [System.Serializable]
        class PopupContentModel
        {
            public string prefabName;
            public string content;
        }
    }
}
