/*
 * Copies stat strings set on the component into its UI Text fields once, when Unity calls Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class MountStatsData : MonoBehaviour {

	public string statNameString;
	public string statRatingString;
	public string statXPAddString;
	public Image statIcon;
	public Text statName;
	public Text statRating;
	public Text statXPAdd;

	void Start () 
	{
		statName.text = statNameString;
		statRating.text = statRatingString;
		// The XP label is optional; when it is unassigned, the XP string is not shown.
		if (statXPAdd != null) 
		{
			statXPAdd.text = statXPAddString;
		}
	}
}
