using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The details panel's level bar with its progress and max labels.
/// </summary>
public class MountXPSlider : MonoBehaviour
{
	public Slider slider;
	public Text textMax;
	public Text textProgress;
}
