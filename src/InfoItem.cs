/*
 * Shared display fields that icon and purchase items extend.
 */
using UnityEngine;

[System.Serializable]
public class InfoItem {

	public string name;
	public string description;
	public Sprite image;
	public Sprite disabledImage;
}
