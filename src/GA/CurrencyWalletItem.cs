/*
 * Holds only a gold balance, and PlayerCloud.CurrencyWallet builds a new one on each read.
 */
namespace GA
{
	public class CurrencyWalletItem
	{
		public int gold;
	}
}
