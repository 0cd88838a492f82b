using UnityEngine;

namespace GA
{
	/// <summary>
	/// A battle screen's UI, opened and closed by the battle scenes.
	/// </summary>
	public abstract class IBattleSceneUI : MonoBehaviour
	{
		public abstract void Init();
		public abstract void Open();
		public abstract void OnOpen();
		public abstract void Close();
		public abstract void OnClose();
	}
}
