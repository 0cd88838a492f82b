using System;

namespace GA
{
	/// <summary>
	/// A currency and an amount of it, as CURRENCY_CHANGE carries them.
	/// </summary>
	[Serializable]
	public class CurrencyItem
	{
		public CurrencyType type;
		public int value;

		public CurrencyItem()
		{
		}

		public CurrencyItem(CurrencyType type, int value)
		{
			this.type = type;
			this.value = value;
		}
	}
}
