namespace GA
{
	/// <summary>
	/// The names match the wallet keys once lower-cased.
	/// </summary>
	public enum CurrencyType
	{
		Gold,
		Gems
	}
}
