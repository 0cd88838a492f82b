/*
 * Holds compile-time string constants naming item kinds, several paired with an XP variant, whose
 * values are inlined into any code that uses them.
 */
using UnityEngine;

namespace GA
{
    public class ItemTypes
    {
        public const string None = "None";
        public const string Mount = "Mount";
        public const string Crystal = "Crystal";
        public const string Artifact = "Artifact";
        public const string MountXP = "MountXP";
        public const string CrystalXP = "CrystalXP";
        public const string ArtifactXP = "ArtifactXP";
        public const string Item = "Item";
        public const string ItemXP = "ItemXP";
        public const string Currency = "Currency";
        /// <summary>
        /// The only lowercase value, so an exact comparison with "Chest" will not match it.
        /// </summary>
        public const string Chest = "chest";
        public const string ConsumableBattleItem = "ConsumableBattleItem";
    }
}
