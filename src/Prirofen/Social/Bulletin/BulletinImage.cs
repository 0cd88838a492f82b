using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using Prirofen.Gamesparks.Modules.Bulletin;
using GA;

namespace Prirofen.Social.Bulletin
{
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(IconImage))]
    public class BulletinImage : BulletinDisplayItem
    {
        private Image myImage;

		// Where in the Resources folder to search for images
		public string resourceLocation;

		// Optional component for loading image from icon container
		public IconImage iconImage;

        // Use this for initialization
        void Start()
        {

        }

        void Awake()
        {
            myImage = GetComponent<Image>();
        }

		// Sets each image element of the image, resoures only support sprites
        public override void SetItem(DisplayItem item)
        {
            // Visibility follows item.enabled before any image is chosen.
            gameObject.SetActive(item.enabled);
            // The icon container is tried first. The Resources path is tried only when no icon
            // matches the content.
            if (!SetIconImage(item) && !SetRawImage(item))
			{
				Debug.LogError("BulletinImage: Unable to set image " + item.content);
			}
        }

		// First see if this image was assiciated with the Icon system
		bool SetIconImage(DisplayItem item)
		{
			// Fetches the Image here in case Awake has not run yet.
			if (myImage == null)
			{
				myImage = GetComponent<Image>();
			}
			IconResource.Item setItem = IconResourceContainer.Get.GetItem(item.content);
			if (setItem != null)
			{
				myImage.sprite = setItem.image;
			}
			else
			{
				return false;
			}
			return true;
		}
		
		// If not then just see if the image loads from Resource path
		bool SetRawImage(DisplayItem item)
		{
			// For example, a resourceLocation of "Bulletin" and a content of "banner" load
			// "Bulletin/banner".
			string location = string.Format("{0}/{1}", resourceLocation, item.content);

            Sprite newImage = Resources.Load<Sprite>(location);


			// Fetches the Image here in case Awake has not run yet.
			if (myImage == null)
			{
				myImage = GetComponent<Image>();
			}

			if (newImage != null)
			{
				myImage.sprite = newImage;
			}
			return newImage != null;
		}
    }
}
