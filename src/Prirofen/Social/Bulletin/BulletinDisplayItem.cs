/*
 * Base class for widgets that a BulletinBox fills; each subclass applies one DisplayItem in
 * SetItem.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using Prirofen.Gamesparks.Modules.Bulletin;

namespace Prirofen.Social.Bulletin
{
    public abstract class BulletinDisplayItem : MonoBehaviour
    {
        public abstract void SetItem(DisplayItem item);
    }
}
