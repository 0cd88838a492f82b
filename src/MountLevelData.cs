using System;

/// <summary>
/// One mount's stats at the player's level, as the server sends them: every value is text.
/// </summary>
[Serializable]
public class MountLevelData
{
	public string name;
	public string group;
	public string attack_speed;
	public string body_width;
	public string hp;
	public string damage;
	public string attack_angle;
	public string range;
	public string attack_as_fraction;
	public string ability_format;
	public string move_speed;
	public string passive_id;
	public string active_id;
	public SkillLevelData[] skills;
}

[Serializable]
public class SkillLevelData
{
	public string id;
	public string name;
	public string type;
	public string damage;
	public string damage_type;
	public string effect_duration;
	public string cool_down;
}
