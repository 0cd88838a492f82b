/*
 * Holds one player's fan point record (local flag, place, peer, battle, mount, points and name) as
 * event arguments, and EventFanpoint wraps one such record. The copy constructor and DeepCopy copy
 * the same fields one by one.
 */
using System;

namespace GA {
	public class FanPointData : System.EventArgs {

		//=======================Member Variables========================
		public bool isLocal = false;
		public int place = 0;
		public int peerId = 0;
		public int BattleId = 0;
		public int mountId = 0;
		public int fanpoint = 0;
		public string playerName;

		//=======================Class Functions==========================
		public FanPointData() {
		}
	    // make a copy of another fan point record
	    public FanPointData(FanPointData newData) {
			isLocal = newData.isLocal;
	        place = newData.place;
	        peerId = newData.peerId;
	        BattleId = newData.BattleId;
	        mountId = newData.mountId;
	        fanpoint = newData.fanpoint;
	        playerName = newData.playerName;
	    }

	    /// <summary>
	    /// Overwrites this existing instance in place from source, so holders of this reference see
	    /// the new values; a null source throws.
	    /// </summary>
	    public void DeepCopy(FanPointData source)
	    {
			isLocal = source.isLocal;
	        place = source.place;
	        peerId = source.peerId;
	        BattleId = source.BattleId;
	        mountId = source.mountId;
	        fanpoint = source.fanpoint;
	        playerName = source.playerName;
	    }
	}

	public class EventFanpoint : System.EventArgs {
		public FanPointData eventData;
	}
}
