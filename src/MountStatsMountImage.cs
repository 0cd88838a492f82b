using UnityEngine;
using UnityEngine.UI;

public class MountStatsMountImage : MonoBehaviour {


	/// <summary>
	/// Nothing in this class writes to the rarity label's text.
	/// </summary>
	public Text rarity;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
