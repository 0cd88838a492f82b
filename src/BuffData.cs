/*
 * Plain serializable record of one buff's settings, with no behaviour of its own.
 */
using System;
using UnityEngine;

    [Serializable]
    public class BuffData {

        public int id;
        public string name;
        public string type;
        /// <summary>
        /// Intervals and hp are strings, so any numeric use needs parsing.
        /// </summary>
        public string init_spawn_interval;
        public string spawn_interval;
        public string hp;
        public string shield_type;
        public string skill_id;
        public string alert_time;
        public string custom_value_1;
        public string custom_value_2;
        public string custom_value_3;
    }
