/*
 * Shows the board: every post with postType 0 whose category is in categories, each as a prefab
 * loaded from Resources. The board is built on Start and rebuilt from scratch on every
 * BulletinModule update callback.
 */
using System;
using UnityEngine;
using GameSparks.Api.Requests;
using Prirofen.Gamesparks.Modules.Bulletin;
using System.Collections.Generic;

namespace Prirofen.Social.Bulletin
{
    public class BulletinPanel : MonoBase
    {
        /// <summary>
        /// Prefab folder under Resources; a post with prefabName Card loads from UI/Bulletin/Card.
        /// </summary>
        public static string resourceLocation = "UI/Bulletin";
        public GameObject content;
        public List<string> categories;
        List<BulletinBox> postList = new List<BulletinBox>();

        // Use this for initialization
        void Start()
        {
            BulletinModule.updateCallback += BoardUpdate;
            ShowPosts();
        }

        void OnDestroy()
        {
            BulletinModule.updateCallback -= BoardUpdate;
        }

        void ShowPosts()
        {
            // Clean up anything from the previous window display
            foreach (var item in postList)
            {
                // Destroy takes effect at the end of the frame, so the old boxes are gone before
                // the next frame draws the new ones.
                Destroy(item.gameObject);
            }

            // start fresh
            postList.Clear();

            foreach (var post in BulletinModule.Posts)
            {
                if (post.postType == 0)
                {
                    if (categories.Contains(post.category))
                    {
                        ShowPostItem(post);
                    }
                }
            }
        }

        void ShowPostItem(BulletinPost post)
        {
            Debug.Log("Show Board Post " + post.postId);
            string location = string.Format("{0}/{1}", resourceLocation, post.prefabName);
            Debug.LogFormat("Loading resource from location [{0}]", location);

            // A missing prefab is logged and skipped.
            UnityEngine.Object posterItem = Resources.Load(location);

            if (posterItem == null)
            {
                Debug.Log("Resourse not found at " + location);
                return;
            }

            GameObject displayItem = (GameObject)Instantiate(posterItem);

            if (displayItem == null)
            {
                return;
            }

            BulletinBox bulletinPost = displayItem.GetComponent<BulletinBox>();

            // Only instances with a BulletinBox are parented, initialised and tracked in postList
            // for later cleanup.
            if (bulletinPost == null)
            {
                return;
            }

            displayItem.transform.SetParent(content.transform);
            displayItem.transform.localScale = Vector3.one;
            displayItem.SetActive(true);

            // The box is filled only after it is activated under the content object.
            bulletinPost.Init(post);

            postList.Add(bulletinPost);
        }

        void BoardUpdate()
        {
            Debug.LogFormat("Boardupdate callback executed");
            ShowPosts();
        }
    }
}
