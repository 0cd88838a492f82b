/*
 * Serializable record of one skill's settings that holds data only and applies no defaults or
 * checks.
 */
using System;

[Serializable]
public class SkillData
{
	public int id;
	public string name;
	public string type;
	public string attack_type;
	public string apply_to;
	public string cond_to_happen;
	public string add_to;
	public string cond_to_end;
	public float damage;
	public float max_damage;
	public string damage_type;
	public float damage_distance;	
	public float heal;
	/// <summary>
	/// Numeric amounts sit beside string fields that share their prefix, such as heal with
	/// heal_type and speed_plus with speed_type.
	/// </summary>
	public string heal_type;
	public float heal_duration;
	public float speed_plus;
	public float speed_duration;
	public string speed_type;
	public float effect_duration;
	public float atkspeed_plus;
	public string atkspeed_plus_type;
	public float cool_down;
	public float ability_range;
	public float offset_dist;
	public int drop_weapon_id;
}
