using System;

/// <summary>
/// A mount the player owns, as the player bundle holds it.
/// </summary>
[Serializable]
public class MountItem
{
	public string type;
	public double rarity;
	public int level;
	public int xp;
	public bool owned;
}
