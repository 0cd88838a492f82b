/*
 * Shows one mount's details inside a popup, reusing the tile drawing it inherits from MountSlot.
 * Start clears UnlockDivisionText so the inherited Init skips the division label, registers
 * OnOpenEvent with the popup, then runs the base Start. When the popup opens, OnOpenEvent takes
 * either a JSON string or a MountStatBundle. It copies the bundle's ownership flag and mount type
 * into the inherited fields, feeds the stats screen, redraws the portrait and rarity, and points
 * the equip manager at the bundle's mount id.
 */
using GA;
using GA.Db;
using GA.UI;
using UnityEngine;
using UnityEngine.UI;

public class MountPopUp : MountSlot
{
	public Text rarityText;
	public Image rarityColour;
	public PopupObserver popup;
	private MountItem thisMount;

    // fixes a null reference in the MountSlot class
    protected override void Start ()
	{
		UnlockDivisionText = null;
		popup.onOpenEvent = OnOpenEvent;

        base.Start();
	}

	private void OnOpenEvent(object obj)
	{
	    var bundle = default(MountStatBundle);
		try
		{
			// A string payload is read as JSON into a MountStatBundle; if parsing or casting
			// throws, the error is logged, the popup is hidden and nothing else is updated.
			if (obj is string)
			{
				string s = obj as string;

				bundle = JsonUtility.FromJson<MountStatBundle>(s);
			}
			else if (obj is MountStatBundle)
			{
				bundle = (MountStatBundle)obj;
			}
		}
		catch
		{
			Debug.LogError("PopupChestUnlock: UnlockBundle failed ");
			popup.element.Hide(false);
			return;
		}

		unowned = bundle.unowned;
		mountType = bundle.mountType;

		PopUpMountStats.mount = mountType;
		PopUpMountStats.unowned = unowned;
		PopUpMountStats.fillLocalizedText();
		PopUpMountStats.populateStatsGrid();

		PopUpMountStats = bundle.stats;
		
		updatePopUpPortrait();

		this.EquipSlotManager.mountID = bundle.md.id;
		this.EquipSlotManager.Init();
	}

	public void updatePopUpPortrait()
	{
        if (unowned == false)
		{
			// Enum.Parse throws when mountType names no MountType member; for unowned mounts
			// thisMount keeps whatever value it already had.
			thisMount = PlayerCloud.GetMountItem((MountType)System.Enum.Parse(typeof(MountType),mountType));
		}

		Init(thisMount, LevelSlider, LvlUpArrow, ExpBarFill);

		
		#region updatePopUPicon
		if (unowned == true)
		{
			rarityText.GetComponent<Text>().text = "?";
			rarityColour.sprite = Resources.Load<Sprite>("UI/Collections/RarityBorders/mounts_rarityBG_GrayScale 1");
			return;
		}
		// Rarity is matched exactly against 1, 0.4 and 0.2 for common, rare and mythic; any other
		// value leaves the label and border as they were.
		if (thisMount.rarity == 1)
       	 {
			rarityText.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("collections_stats/rarity_common");
            rarityColour.sprite = Resources.Load<Sprite>("UI/Collections/RarityBorders/mounts_rarityBG_Bronze 1");

        }	
        if (thisMount.rarity == 0.4)
        {
			rarityText.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("collections_stats/rarity_rare");
			rarityColour.sprite = Resources.Load<Sprite>("UI/Collections/RarityBorders/mounts_rarityBG_Purple 1");

        }
        if (thisMount.rarity == 0.2)
        {
			rarityText.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("collections_stats/rarity_mythic");
			rarityColour.sprite = Resources.Load<Sprite>("UI/Collections/RarityBorders/mounts_rarityBG_Gold 1");

		}
		#endregion
	}

	void OnClick()
	{
	}

	/// <summary>
	/// Serializable with public fields so JsonUtility can rebuild it from the string payload; the
	/// constructor also looks up the mount's data by name.
	/// </summary>
	[System.Serializable]
	public class MountStatBundle
	{
		[SerializeField]
		public MountStatsScreen stats;

		[SerializeField]
		public string mountType;

		[SerializeField]
		public bool unowned;

		[SerializeField]
		public MountData md;

		public MountStatBundle (MountStatsScreen stats, string mountType, bool unowned)
		{
			this.stats = stats;
			this.unowned = unowned;
			this.mountType = mountType;
			md = MetaCloud.getMountByName(mountType);
		}
	}
}
