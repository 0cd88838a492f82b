/// <summary>
/// The popup that unlocks or opens a battle chest.
/// </summary>
public static class BattleChestPopUp
{
	/// <summary>
	/// The chest slot the popup is for, whether another chest's timer runs, and where the slot is.
	/// </summary>
	public class MiniChestBundle
	{
		public int index;
		public bool anotherChestCountingDown;
		public float positionX;

		public MiniChestBundle(int index, bool anotherChestCountingDown, float positionX)
		{
			this.index = index;
			this.anotherChestCountingDown = anotherChestCountingDown;
			this.positionX = positionX;
		}
	}
}
