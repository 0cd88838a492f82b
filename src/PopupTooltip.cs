/// <summary>
/// The ability tooltip popup.
/// </summary>
public static class PopupTooltip
{
	/// <summary>
	/// Which mount's ability ("active" or "passive") the tooltip explains.
	/// </summary>
	public class TooltipBundle
	{
		public string mount;
		public string ability;

		public TooltipBundle(string mount, string ability)
		{
			this.mount = mount;
			this.ability = ability;
		}
	}
}
