/*
 * A serializable record that carries one player's name, nothing more.
 */
using System;

namespace GA
{
	[Serializable]
	public class PlayerInfoItem
	{
		public string name;
	}
}
