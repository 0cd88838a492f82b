/*
 * Draws one tile of the mount collection: icon, rarity frame, level, XP bar, unlock label and
 * equipped consumable icon. Whoever creates the tile sets mountType and unowned before Start runs.
 * Outside the Tutorial scene, and when mountType is set, Start loads the player's mount, shows the
 * new tag, sets the Stats button, fills the equip box and calls Init. It then subscribes to
 * UPDATE_ITEM and CHANGE_MOUNTSLOT_EQUIP, so later notifications about this tile's mount redraw it
 * or swap its equip icon. The static converters turn string-typed MountLevelData into numeric
 * fields kept in mountLevelData.
 */
using GA;
using GA.Db;
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MountSlot : MonoBase
{
	public MountStatsScreen PopUpMountStats;
	public MountPopUp PopUpMount;
	public EquipSlotManager EquipSlotManager;
	public IconImage mountIconImage;
	public Text mountCurrentXPText;
	public Text mountLevelUpText;
	public Text mountMAXXPText;
	public Button StatsButton;
	public Text UnlockDivisionText;
	public Image UnlockDivisionImage;
	public bool isNew;
	public bool unowned;
	public string mountType;
	public Image RarityFrame;
	public Image LevelBox;
	public Text MountLevel;
	public GameObject LevelSlider;
	public GameObject LvlUpArrow;
	public GameObject Arrow;
	public GameObject ExpBarFill;
	public GameObject newObj;
	public GameObject equipBox;
	public Image equipIconImage;
	public int equippedConsumableID;

	//Icon Sprite resource Manager
	public IconResource iconRes;

	private MountItem mount;
	private MountData mountData;
	private MountLevelDataConverted mountLevelData;
	public MountDetailsPanel detailsPanel;
	private float originalXPos;

	public MountItem GetMountItem()
	{
		return mount;
	}

	protected override void Start()
	{
		base.Start();
		originalXPos = mountCurrentXPText.transform.position.x;

		// In the Tutorial scene the tile is neither drawn nor subscribed here; the
		// OnClick_Tutorial handlers load its mount when clicked.
		if (SceneManager.GetActiveScene ().name == "Tutorial") {
			return;
		}
		if (string.IsNullOrEmpty(mountType))
		{
			return;
		}
		
		if (unowned == false)
		{
			mount = PlayerCloud.GetMountItem((MountType)System.Enum.Parse(typeof (MountType),mountType));
		}
		newCheck();
		buttonState();
		InitializeEquip(unowned);

		Init(mount, LevelSlider, LvlUpArrow, ExpBarFill);
		AddListener("UPDATE_ITEM", NotificationUpdate);
		AddListener("CHANGE_MOUNTSLOT_EQUIP", NotificationEquip);
	}

	/// <summary>
	/// Each numeric field goes through float.Parse or bool.Parse, which throw on malformed text, so
	/// one bad field aborts the whole conversion; skills are converted one by one into an array of
	/// the same length.
	/// </summary>
	public static MountLevelDataConverted convertMountLevelData(MountLevelData mld)
	{
		var convertedMountLevelData = new MountLevelDataConverted();
		convertedMountLevelData.attack_speed = float.Parse(mld.attack_speed);
		convertedMountLevelData.name = mld.name;
		convertedMountLevelData.group = mld.group;
		convertedMountLevelData.rotate_speed = float.Parse(mld.attack_speed);
		convertedMountLevelData.body_width = float.Parse(mld.body_width);
		convertedMountLevelData.hp = float.Parse(mld.hp);
		convertedMountLevelData.damage = float.Parse(mld.damage);
		convertedMountLevelData.attack_angle = float.Parse(mld.attack_angle);
		convertedMountLevelData.range = float.Parse(mld.range);
		convertedMountLevelData.attack_as_fraction = bool.Parse(mld.attack_as_fraction);
		convertedMountLevelData.ability_format = mld.ability_format;
		convertedMountLevelData.move_speed = float.Parse(mld.move_speed);
		convertedMountLevelData.skills = new SkillLevelDataConverted[mld.skills.Length];
		print(mld.skills.Length);
		for (var i = 0; i < mld.skills.Length; i++)
		{
			convertedMountLevelData.skills[i] = convertSkill(mld.skills[i]);
		}

		return convertedMountLevelData;
	}

	public void setMountLevelData(MountLevelData mld)
	{
		mountLevelData = convertMountLevelData(mld);
	}

	static SkillLevelDataConverted convertSkill(SkillLevelData sld)
	{
		var skill = new SkillLevelDataConverted();

		skill.id = sld.id;

		// Unlike the level fields, skill numbers use TryParse, so a damage or cool_down that is
		// not a number becomes 0f instead of throwing.
		if (!float.TryParse(sld.damage, out skill.damage))
		{
			skill.damage = 0f;
		}

		if (!float.TryParse(sld.cool_down, out skill.cool_down))
		{
			skill.cool_down = 0f;
		}

		return skill;
	}

	void NotificationUpdate(EventInfo info)
	{
		// The first argument is the updated MountItem; the tile redraws only when it holds a mount
		// of the same type, so unowned tiles ignore every update.
		MountItem mount_item = info.Count > 0 ? info.Get<MountItem>(0) : null;

		if (this.mount == null)
		{
			return;
		}

		if (mount_item == null || mount_item.type != this.mount.type)
		{
			return;
		}

		Init(mount_item, LevelSlider, LvlUpArrow, ExpBarFill);
	}

	void NotificationEquip(EventInfo info)
	{
		// Arguments are the mount type and the new consumable id; a missing id yields -1 and is
		// ignored. This local mountType hides the field.
		string mountType = info.Count > 0 ? info.Get<string>(0) : null;
		int id = info.Count > 1 ? info.Get<int>(1) : -1;

		if (id == -1)
		{
			return;
		}

		if (mount == null)
		{
			return;
		}

		if (mountType == null || !mountType.Equals(mount.type))
		{
			return;
		}
		UpdateEquip(id);
	}

	void newCheck()
	{
		isNew = NewTagger.HasTag("tags_mounts", mountType);
		newObj.SetActive(isNew);
	}

	void buttonState()
	{
		// Only unowned tiles change the Stats button: it is disabled while the free_for_all
		// prestige rank is below the mount's division, e.g. rank 2 against division 3, and enabled
		// otherwise.
		if (unowned)
		{
			if (PlayerCloud.GetPrestigeCurrentRank("free_for_all") < MetaCloud.GetDivisionID(mountType))
			{
				StatsButton.interactable = false;
			}
			else
			{
				StatsButton.interactable = true;
			}
		}
	}

	public void Init(MountItem mount, GameObject slider, GameObject LvlUpArrow, GameObject ExpBarFill)
	{
		// For owned mounts only the passed item's type is used, since the item is fetched again
		// from PlayerCloud, so the argument must not be null.
		if (unowned == false)
		{
			mount = PlayerCloud.GetMountItem((MountType)System.Enum.Parse(typeof (MountType),mount.type));
		}

		this.mount = mount;
		mountIconImage.Init(mountType, string.Empty, unowned);

		if (unowned)
		{
			// A mount beyond the player's division hides its frame and icon and shows the unlock
			// label with the division id plus one, so id 4 reads 5; past 10 the coming-soon text
			// replaces it. A reached but unowned mount gets the grayscale frame instead.
			if (PlayerCloud.GetPrestigeCurrentRank("free_for_all") < MetaCloud.GetDivisionID(mountType))
			{
				RarityFrame.GetComponent<Image>().enabled = false;
				mountIconImage.GetComponent<Image>().enabled = false;
				if (UnlockDivisionText != null)
				{
					this.UnlockDivisionText.text = string.Format(ScriptLocalization.Get ("beasts/collection_unlock_div"), MetaCloud.GetDivisionID(mountType) + 1);
				}
				if(UnlockDivisionText != null && MetaCloud.GetDivisionID(mountType) + 1 > 10)
				{
					UnlockDivisionText.text = ScriptLocalization.Get ("beasts/collection_coming_soon");
				}
			}
			else
			{
				RarityFrame.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Collections/RarityBorders/rarity_border_0_grayscale");
			}
			// Unowned tiles blank every level and XP text, hide the arrows, bar fill and level
			// box, and stop here.
			mountMAXXPText.text = string.Empty;
			mountCurrentXPText.text = string.Empty;
			mountLevelUpText.text = string.Empty;
			MountLevel.text = string.Empty;
			LvlUpArrow.SetActive (false);
			Arrow.SetActive (false);
			ExpBarFill.SetActive (false);
			LevelBox.enabled = false;
			return;
		}
		RarityFrame.GetComponent<Image>().enabled = true;
		mountIconImage.GetComponent<Image>().enabled = true;
		LvlUpArrow.SetActive (true);
		ExpBarFill.SetActive (true);
		LevelBox.enabled = true;

		Debug.Log((mountType + "'s rarity is " + mount.rarity));
		if (mount.rarity == 1)
		{
			RarityFrame.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Collections/RarityBorders/rarity_border_1_common");
			var rarityIcon = IconResourceContainer.Get.GetItem("collections_rarity_common", null);
			LevelBox.GetComponent<Image>().sprite = rarityIcon.buttonSprite;
		}
		else if (mount.rarity == 0.4) 
		{
			RarityFrame.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Collections/RarityBorders/rarity_border_2_rare");
			var rarityIcon = IconResourceContainer.Get.GetItem("collections_rarity_rare", null);
			LevelBox.GetComponent<Image>().sprite = rarityIcon.buttonSprite;

		}
		else if (mount.rarity == 0.2) 
		{
			RarityFrame.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Collections/RarityBorders/rarity_border_3_mythic");
			var rarityIcon = IconResourceContainer.Get.GetItem("collections_rarity_mythic", null);
			LevelBox.GetComponent<Image>().sprite = rarityIcon.buttonSprite;
		}

		// level is zero-based, so a stored level of 0 is shown as 1.
		MountLevel.GetComponent<Text>().text = (mount.level+1).ToString();

		// Below a displayed level of 12 the tile shows progress within the current level; from 12
		// on the max label replaces it and the bar sits just under 1.
		if (mount.level + 1 < 12)
		{
			mountCurrentXPText.gameObject.SetActive (true);
			mountLevelUpText.gameObject.SetActive (true);
			mountMAXXPText.gameObject.SetActive (false);
			// Progress is total XP minus the total needed for the current level, over the cards
			// needed for the next; with 25 XP, 10 at this level and 20 to level up, the texts read
			// 15 and /20 and the slider 0.75. The double cast keeps the quotient from truncating
			// if the operands are integers.
			mountCurrentXPText.text = (mount.xp - MetaCloud.GetMountTotalXPAtLevel(mount.level)).ToString();
			mountLevelUpText.text = ("/" + MetaCloud.MountCardsToLevelUp(mount.level));
			LevelSlider.GetComponent<Slider>().value = (float)((double)(mount.xp - MetaCloud.GetMountTotalXPAtLevel(mount.level))/MetaCloud.MountCardsToLevelUp(mount.level));
			Debug.Log("EXP BAR FRACTION " + LevelSlider.GetComponent<Slider>().value);
			// A full bar switches to the full gauge sprite and shows the level-up arrow instead of
			// the plain arrow.
			if (LevelSlider.GetComponent<Slider>().value == 1)
			{
				LvlUpArrow.SetActive (true);
				Arrow.SetActive (false);
				ExpBarFill.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Collections/mounts_level_guage Full 1");
			}
			else
			{
				LvlUpArrow.SetActive (false);
				Arrow.SetActive (true);
				ExpBarFill.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Collections/mounts_level_guage 1"); 
			}
		}
		else
		{
			mountCurrentXPText.gameObject.SetActive (false);
			mountLevelUpText.gameObject.SetActive (false);
			mountMAXXPText.gameObject.SetActive (true);
			mountMAXXPText.text = ScriptLocalization.Get("beasts/collection_max");
			ExpBarFill.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Collections/mounts_level_guage 1");
			LevelSlider.GetComponent<Slider>().value = .99999f;
			LvlUpArrow.SetActive (false);
			Arrow.SetActive (false);
		}
	}

	private void InitializeEquip(bool unowned)
	{
		if (unowned == true) {
			equipBox.SetActive (false);
		} else {
			equipBox.SetActive (true);
			// The equipped battle consumable is looked up by the mount's MountType integer value
			// and its icon by matching itemId against icon names; with no match the icon is
			// hidden, and with no item the icon and equippedConsumableID stay unchanged.
			var potion = Prirofen.Gamesparks.Modules.Inventory.ConsumableModule.GetEquipedBattleConsumable((int)System.Enum.Parse(typeof(MountType),mountType));
			var potionEquipped = Prirofen.Gamesparks.Modules.Inventory.ConsumableModule.GetInfoItem(potion.IndexId);
			if (potionEquipped != null)
			{
				var id = iconRes.iconResourceList.FindIndex(x => x.name.Equals(potionEquipped.itemId));
				if (id != -1)
				{
					equipIconImage.gameObject.SetActive(true);
					equipIconImage.sprite = iconRes.iconResourceList[id].image;
				}
				else
				{
					equipIconImage.gameObject.SetActive(false);
				}
			}

			if (potionEquipped != null)
			{
				equippedConsumableID = potionEquipped.id;
			}
		}
	}

	private void UpdateEquip(int itemID)
	{
		var potion = Prirofen.Gamesparks.Modules.Inventory.ConsumableModule.GetInfoItem(itemID);
		int id = -1;
		// Item id 0 shows the icon named default_item without an item lookup; the id is stored
		// even when no icon is found.
		if (itemID == 0) {
			id = iconRes.iconResourceList.FindIndex(x => x.name.Equals("default_item"));
		} else {
			id = iconRes.iconResourceList.FindIndex(x => x.name.Equals(potion.itemId));
		}
		if (id != -1)
		{
			equipIconImage.gameObject.SetActive(true);
			equipIconImage.sprite = iconRes.iconResourceList[id].image;
		}
		else
		{
			equipIconImage.gameObject.SetActive(false);
		}
		equippedConsumableID = itemID;
	}
	public void OnClick()
	{
		// Clicking clears the new marker and, outside the Tutorial scene, consumes this mount's
		// tags_mounts tag before opening the details panel.
		if (isNew == true) {
			newObj.SetActive(false);
			if(SceneManager.GetActiveScene ().name != "Tutorial") {
				NewTagger.ConsumeTag ("tags_mounts", mountType);
			}
		}
		Debug.Log("the mount type was "  + mountType);
		this.detailsPanel.SetMount (mountType);
	}
	public void OnClick_TutorialBear()
	{
		// The tutorial handlers load level data by a fixed name, fetch the item for this tile's
		// type, store the converted data and open the details panel.
		MountLevelData leveldata = PlayerCloud.getMountLevelData ("Bear");
		mount = PlayerCloud.GetMountItem((MountType)System.Enum.Parse(typeof (MountType),mountType));
		setMountLevelData (leveldata);
		this.detailsPanel.SetMount (mountType);
	}

	public void OnClick_TutorialHog()
	{
		MountLevelData leveldata = PlayerCloud.getMountLevelData ("Boar");
		mount = PlayerCloud.GetMountItem((MountType)System.Enum.Parse(typeof (MountType),mountType));
		// The Boar handler also sets the fetched item's level to 0 and XP to 2 before showing it.
		mount.level = 0;
		mount.xp = 2;
		print ("SETTING HOG STATS!");
		setMountLevelData (leveldata);
		this.detailsPanel.SetMount (mountType);
	}
}
