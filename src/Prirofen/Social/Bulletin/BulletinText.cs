/*
 * Fills a Text from a post display item, either through a per-language map in the item's content
 * or by translating the content itself as a key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using Prirofen.Gamesparks.Modules.Bulletin;
using LitJson;
using I2.Loc;

namespace Prirofen.Social.Bulletin
{
    [RequireComponent(typeof(Text))]
    public class BulletinText : BulletinDisplayItem
    {
        private Text myText;

        // Use this for initialization
        void Start()
        {
            myText = GetComponent<Text>();
        }

        void Awake()
        {
            myText = GetComponent<Text>();
        }

        public override void SetItem(DisplayItem item)
        {
            try
            {
                // The content is wrapped as {"content": ...}. A JSON object such as
                // {"en":"Hi","fr":"Salut"} becomes a language map. Plain text fails to parse, and
                // it and an empty map drop to the fallback.
                ContentModel content = JsonMapper.ToObject<ContentModel>(string.Format("{{ \"content\":{0} }}", item.content));

                // An empty or missing map falls back to translating the raw content. An exception
                // thrown in SetLanguageTranslate is also caught below and leads to the same
                // fallback.
                if (content.content != null && content.content.Count > 0)
                {
                    SetLanguageTranslate(content);
                    return;
                }
            }
            catch
            {
            }
            if (myText == null)
            {
                myText = GetComponent<Text>();
            }
            myText.text = LanguageTools.Translate(item.content, true);
        }

        /// <summary>
        /// Picks text in this order: a locKey entry, then the entry for the current language code,
        /// then en; the chosen string still goes through LanguageTools.Translate. For a map with en
        /// and fr entries under language fr, the fr entry is used. A map with none of these keys
        /// throws KeyNotFoundException, which SetItem catches.
        /// </summary>
        void SetLanguageTranslate(ContentModel content)
        {
            if (content.content.ContainsKey("locKey"))
            {
                myText.text = LanguageTools.Translate(content.content["locKey"], true);
                return;
            }

            string language = LocalizationManager.CurrentLanguageCode;

            if (content.content.ContainsKey(language))
            {
                myText.text = LanguageTools.Translate(content.content[language], true);
                return;
            }

            myText.text = LanguageTools.Translate(content.content["en"], true);
        }

        [Serializable]
        class ContentModel
        {
            public ContentModel() { }
            public Dictionary<string, string> content { get; set; }
        }
    }
}
