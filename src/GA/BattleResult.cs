/*
 * Serializable record of one battle's placement, fan points, opponent strings and replay data.
 */
using UnityEngine;
using System;

namespace GA
{
    [Serializable]
    public class BattleResult
    {
        /**
		 * local time creation
		 */
		public long dateTime;
		public int position;
		public int fanPoints;
		public string[] opponents;
		public string replay;
    }
}
