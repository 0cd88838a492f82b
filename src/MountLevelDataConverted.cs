/*
 * One mount's level stats held as floats and a flag, where MountLevelData holds them as text; each
 * converted skill keeps only its id, damage and cool-down.
 */
using System;

/// <summary>
/// MountLevelData with its values as numbers, for display.
/// </summary>
[Serializable]
public class MountLevelDataConverted
{
	public string name;
	public string group;
	public string ability_format;
	public float attack_speed;
	public float rotate_speed;
	public float body_width;
	public float hp;
	public float damage;
	public float attack_angle;
	public float range;
	public float move_speed;
	public bool attack_as_fraction;
	public SkillLevelDataConverted[] skills;
}

[Serializable]
public class SkillLevelDataConverted
{
	public string id;
	public float damage;
	public float cool_down;
}
