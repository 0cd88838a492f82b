/*
 * Waits delay seconds after Start, then polls once a second for as long as the coroutine runs. On
 * each tick with no open blocker windows (openCount at or below zero), it opens the modal for the
 * first post in BulletinModule.Posts that has postType 1 and is not hidden, using the post's
 * prefabName. The post is not marked here, so it is offered again on later ticks until its hide
 * flag is set or the blocker count rises.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Requests;
using Prirofen.Gamesparks.Modules.Bulletin;
using Prirofen.Social.Bulletin;
using GA.UI;

namespace GA.Social.Bulletin
{
    public class BulletinPopupHandler : MonoBehaviour
    {
        public float delay;

        // Use this for initialization
        void Start()
        {
            Debug.Log("BulletinPopup handler started ");
            ShowPopups();
        }

        void OnDestroy()
        {
        }

        void ShowPopups()
        {
            StartCoroutine(PopupRoutine());
        }

        void ShowPostItem(BulletinPost post)
        {
            Debug.Log("Show Popup Post " + post.postId);
            DoozyHelper.Get.ShowModalWindow(post.prefabName, post);
        }

        IEnumerator PopupRoutine()
        {
            Debug.Log("Popup showing courtine started ");
            yield return new WaitForSeconds(delay);

            while (true)
            {
                if (UIDoozyBlockerController.Get.openCount <= 0)
                {
                    foreach (var post in BulletinModule.Posts)
                    {
                        if (post.postType == 1 && !post.hide)
                        {
                            ShowPostItem(post);
                            break;
                        }
                    }
                }
                yield return new WaitForSeconds(1f);
            }
        }


        void BoardUpdate()
        {
            Debug.LogFormat("Boardupdate callback executed");
        }
    }
}
