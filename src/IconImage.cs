using GA;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An image that shows an icon of the icon resources, by type or name; a disabled icon shows its
/// disabled image.
/// </summary>
[RequireComponent(typeof(Image))]
public class IconImage : MonoBehaviour
{
	public void Init(string type, string packageID, bool disabled)
	{
		IconResource.Item item = IconResourceContainer.Get.GetItem(type, packageID);
		if (item != null)
		{
			GetComponent<Image>().sprite = disabled ? item.disabledImage : item.image;
		}
	}
}
