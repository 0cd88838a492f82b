/*
 * Rebuilds the mount collection grid by cloning a template slot for each mount. Init reads the
 * player's owned mounts and destroys the slots from the previous build. It then appends owned
 * mounts, unowned mounts whose division the player has reached, and unowned mounts beyond it, in
 * that order. Each clone gets mountType, unowned and level data right after instantiation, before
 * its own Start runs.
 */
using GA;
using GA.Db;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MountSlotManager : MonoBehaviour
{
	public GameObject MountSlotTemplatePrefab;
	public GridLayoutGroup mountSlotGrid;
	public Text BeastsTab;

	private List<GameObject> MountSlotList= new List<GameObject>();

	private Dictionary<string, object> mountList;

	public IconResource iconRes;
	public MountDetailsPanel mountDetails;
	
	void Start ()
	{
		BeastsTab.text = I2.Loc.ScriptLocalization.Get ("collections_stats/tab_mount");
	}

	public void Init()
	{
		//Clear all items from grid before populating
		mountList = PlayerCloud.GetMountsDictionary();
		// The template is active while cloning so the clones start active, and it is deactivated
		// again once the grid is built.
		if (MountSlotTemplatePrefab.activeSelf == false) {
			MountSlotTemplatePrefab.SetActive (true);
		}
		for (int i = 0; i < MountSlotList.Count; i++)
		{
			Destroy(MountSlotList[i]);
		}
		MountSlotList.Clear();
		displayOwnedMounts();
		displayDivisionLockedMounts();
		displayOutOfDivision();
		// Invoking OnClick by name after half a second selects the first slot, which is an owned
		// mount whenever the player owns any.
		MountSlotList [0].GetComponent<MountSlot> ().Invoke ("OnClick", .5f);
		MountSlotTemplatePrefab.SetActive (false);
	}
	
	void instantiateLastMountSlot(MountLevelData thisMount)
	{
		GameObject newMountSlot = GameObject.Instantiate(MountSlotTemplatePrefab);
		MountSlotList.Add(newMountSlot);
		int div = MetaCloud.GetDivisionID(thisMount.name);
		Debug.Log ("div was " + div);
		// Division icons are named from the one-based division, so division id 2 uses division_3;
		// with no such image the template's sprite stays.
		var id = iconRes.iconResourceList.FindIndex(x => x.name.Equals("division_" + (div+1).ToString()));
		if (id != -1) {
			newMountSlot.GetComponent<MountSlot> ().UnlockDivisionImage.sprite = iconRes.iconResourceList [id].image;
		}
		MountSlot newMountSlotComponent = newMountSlot.GetComponent<MountSlot>();
		newMountSlotComponent.unowned = true;
		newMountSlotComponent.mountType = thisMount.name;
		newMountSlot.transform.SetParent (this.mountSlotGrid.transform);
		newMountSlot.transform.SetAsLastSibling();
		newMountSlot.transform.localScale = new Vector3(1f, 1f, 1f);
		newMountSlotComponent.setMountLevelData(thisMount);
	}

	void displayOwnedMounts()
	{
		foreach (KeyValuePair<string, object> mount in mountList)
		{
			MountItem item = PlayerCloud.GetMountItem ((MountType)System.Enum.Parse (typeof(MountType), mount.Key));
			GameObject newMountSlot = GameObject.Instantiate(MountSlotTemplatePrefab);
			MountSlotList.Add(newMountSlot);
			MountSlot newMountSlotComponent = newMountSlot.GetComponent<MountSlot>();
			newMountSlotComponent.detailsPanel = mountDetails;
			newMountSlotComponent.unowned = false;
			newMountSlotComponent.mountType = item.type;
			newMountSlot.transform.SetParent (this.mountSlotGrid.transform);
			newMountSlot.transform.localScale = new Vector3(1f, 1f, 1f);
			newMountSlotComponent.setMountLevelData(PlayerCloud.mdo.Find(x => x.name == mount.Key));
		}
	}

	void displayDivisionLockedMounts()
	{
		foreach (MountLevelData mountLevelData in PlayerCloud.mdo)
		{
			// This pass and displayOutOfDivision use complementary conditions on the free_for_all
			// rank, so each mount the player lacks is added once, reached divisions first.
			if (PlayerCloud.GetMountItem (mountLevelData.name) == null && PlayerCloud.GetPrestigeCurrentRank ("free_for_all") >= MetaCloud.GetDivisionID (mountLevelData.name)) {
				instantiateLastMountSlot (mountLevelData);
			}
		}
	}

	void displayOutOfDivision()
	{
		foreach (MountLevelData mountLevelData in PlayerCloud.mdo)
		{
			if(PlayerCloud.GetMountItem(mountLevelData.name) == null && PlayerCloud.GetPrestigeCurrentRank("free_for_all") < MetaCloud.GetDivisionID(mountLevelData.name))
			{
				instantiateLastMountSlot(mountLevelData);
			}
		}
	}
}
