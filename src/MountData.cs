/*
 * Serializable record of one mount's stats, read and written only through its public fields.
 */
using System;
using UnityEngine;

	[Serializable]
	public class MountData {

		public int id;
		/// <summary>
		/// Attack type, group and multi-attack kind are strings, unlike the numeric stats.
		/// </summary>
		public string attack_type;
		public float attack_speed;
		public string group;
		public string name;
		public float move_speed;
		public float rotate_speed;
		public float body_width;
		public float hp;
		public float damage;
		public float attack_angle;
		public float out_of_area_aiming_duration;
		public string multi_attack_kind;
		public float range;
		public int passive_id;
		public int active_id;

	}
