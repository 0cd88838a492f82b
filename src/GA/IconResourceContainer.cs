/*
 * Scene singleton that searches several icon assets in array order and returns the first item
 * whose type, or failing that whose name, equals the key. It logs a warning and returns null when
 * no asset matches.
 */
using UnityEngine;
using GA.UI;

namespace GA {
	public class IconResourceContainer : MonoSingleton<IconResourceContainer> {

		public IconResource[] resources;

		public IconResource.Item GetItem(string type,string packageID = null)
		{
			for(int i=0; i < resources.Length; i ++)
			{
				// Check for packageID first.
				if(!string.IsNullOrEmpty(packageID))
				{
					var package = resources[i].iconResourceList.Find(x => x.type.Equals(type));
					
					if(package != null)
					{

						return package;
					}
				}

				// Basic check don't care about package;
				var generalReturn = resources[i].iconResourceList.Find( x => x.type.Equals(type));

				// The name fallback runs inside each asset, so a name match in an earlier asset
				// beats a type match in a later one.
				if(generalReturn == null)
				{
					// if nothing check by name.
					generalReturn = resources[i].iconResourceList.Find(x => x.name.Equals(type));
				}

				if(generalReturn != null)
				{
					return generalReturn;
				}
			}

			Debug.LogWarning("Icon Resource not found " + type );
			return null;
		}
	}
}
