using System;
using System.Linq;

namespace Paris.Game.Data
{
    /// <summary>
    /// Maps between a specified foreign index and item enum name.
    /// </summary>
    public class ItemDropTableRelationMapper : IDropTableRelationMapper
    {
        /// <summary>
        /// An out-of-range index yields an empty key instead of throwing.
        /// </summary>
        public string SerializeIndexToKey(int index)
        {
            if (index < 0 || index >= GameInfo.Singleton.Items.Count)
                return "";
            return GameInfo.Singleton.Items[index].EnumName;
        }

        public int DeserializeKeyToIndex(string key)
        {
            // On a missing key TryGetValue overwrites index with 0, so an unknown key maps to
            // index 0, the same as the first entry.
            int index = -1;
            GameInfo.Singleton.ItemIndexByKey.TryGetValue(key, out index);
            return index;
        }
        
        /// <summary>
        /// Index 0 never drops, which also stops unknown keys from dropping. Other indexes must be
        /// in range because Items is read without a bounds check.
        /// </summary>
        public bool HasUnlocked(PlayerStatus status, int index)
        {
            // Item 0 has special handling
            if (index == 0)
                return false;

            // Check items with unlock requirements
            ItemInfo item = GameInfo.Singleton.Items[index];
            // A null status skips the requirement check and lets the item through, unlike the perk
            // mapper, which blocks it.
            if (item.DropRequirement != EffectUnlockCategory.None
                && status != null && !status.ActiveUnlockCategories.Contains(item.DropRequirement))
                return false;

            // Perk cards cannot drop if its perk is already unlocked.
            if (item.ItemBehaviour is PerkCardItemBehaviour
                && !DropTableRelationMappers.DATA[1].HasUnlocked(status, (int)((PerkCardItemBehaviour)item.ItemBehaviour).Perk))
                return false;

            return true;
        }
    }

    /// <summary>
    /// Maps between a specified foreign index and perk enum name.
    /// </summary>
    public class PerkDropTableRelationMapper : IDropTableRelationMapper
    {
        public string SerializeIndexToKey(int index)
        {
            if (index < 0 || index >= GameInfo.Singleton.Perks.Count)
                return "";
            return GameInfo.Singleton.Perks[index].EnumName;
        }

        public int DeserializeKeyToIndex(string key)
        {
            int index = -1;
            GameInfo.Singleton.PerkIndexByKey.TryGetValue(key, out index);
            return index;
        }
        
        /// <summary>
        /// Perk 151 never drops. A perk with a drop requirement is withheld when status is null or
        /// the category is not active.
        /// </summary>
        public bool HasUnlocked(PlayerStatus status, int index)
        {
            // Perk 151 has special handling
            if (index == 151)
                return false;

            // Check perks with unlock requirements
            PerkInfo perk = GameInfo.Singleton.Perks[index];
            if (perk.DropRequirement != EffectUnlockCategory.None
                && (status == null || !status.ActiveUnlockCategories.Contains(perk.DropRequirement)))
                return false;

            // Check player-based requirements
            if (status != null)
            {
                // Do not unlock perks the player already has.
                if ((perk.Slot == EffectSlot.UniqueSlot && status.PassiveEffects.Contains(perk))
                    || status.SlottedEffects.Contains(perk))
                    return false;
            }
            
            return true;
        }
    }

    /// <summary>
    /// Maps between a specified foreign index and relic enum name.
    /// </summary>
    public class RelicDropTableRelationMapper : IDropTableRelationMapper
    {
        public string SerializeIndexToKey(int index)
        {
            if (index < 0 || index >= GameInfo.Singleton.Relics.Count)
                return "";
            return GameInfo.Singleton.Relics[index].EnumName;
        }

        public int DeserializeKeyToIndex(string key)
        {
            int index = -1;
            GameInfo.Singleton.RelicIndexByKey.TryGetValue(key, out index);
            return index;
        }
        
        /// <summary>
        /// Every relic except 67 may drop; status is not consulted.
        /// </summary>
        public bool HasUnlocked(PlayerStatus status, int index)
        {
            // Relic 67 has special handling
            if (index == 67)
                return false;

            return true || status != null;
        }
    }

    /// <summary>
    /// Maps between a specified foreign index and rune enum name.
    /// </summary>
    public class RuneDropTableRelationMapper : IDropTableRelationMapper
    {
        public string SerializeIndexToKey(int index)
        {
            if (index < 0 || index >= GameInfo.Singleton.Runes.Count)
                return "";
            return GameInfo.Singleton.Runes[index].EnumName;
        }

        public int DeserializeKeyToIndex(string key)
        {
            int index = -1;
            GameInfo.Singleton.RuneIndexByKey.TryGetValue(key, out index);
            return index;
        }

        /// <summary>
        /// Every rune except 6 may drop; status is not consulted.
        /// </summary>
        public bool HasUnlocked(PlayerStatus status, int index)
        {
            // Rune 6 has special handling
            if (index == 6)
                return false;

            return true || status != null;
        }
    }

    /// <summary>
    /// Maps between a specified foreign index and cursed rune enum name.
    /// </summary>
    public class CursedRuneDropTableRelationMapper : IDropTableRelationMapper
    {
        public string SerializeIndexToKey(int index)
        {
            if (index < 0 || index >= GameInfo.Singleton.CursedRunes.Count)
                return String.Empty;
            return GameInfo.Singleton.CursedRunes[index].EnumName;
        }

        public int DeserializeKeyToIndex(string key)
        {
            int index = -1;
            GameInfo.Singleton.CursedRuneIndexByKey.TryGetValue(key, out index);
            return index;
        }

        /// <summary>
        /// Every cursed rune except 6 may drop; status is not consulted.
        /// </summary>
        public bool HasUnlocked(PlayerStatus status, int index)
        {
            // Rune 6 has special handling, prevent it from dropping as well
            if (index == 6)
                return false;

            return true || status != null;
        }
    }

    /// <summary>
    /// Maps between a specified foreign index and lore enum name.
    /// </summary>
    public class LoreDropTableRelationMapper : IDropTableRelationMapper
    {
        public string SerializeIndexToKey(int index)
        {
            if (index < 0 || index >= GameInfo.Singleton.Lores.Count)
                return "";
            return GameInfo.Singleton.Lores[index].EnumName;
        }

        public int DeserializeKeyToIndex(string key)
        {
            int index = -1;
            GameInfo.Singleton.LoreIndexByKey.TryGetValue(key, out index);
            return index;
        }
        
        /// <summary>
        /// Every lore entry except 27 may drop; status is not consulted.
        /// </summary>
        public bool HasUnlocked(PlayerStatus status, int index)
        {
            // Lore 27 has special handling
            if (index == 27)
                return false;

            return true || status != null;
        }
    }

    /// <summary>
    /// Array of resource providers for drop tables.
    /// </summary>
    public static class DropTableRelationMappers
    {
        /// <summary>
        /// Maps to access from foreign keys in drop tables.
        /// </summary>
        public static readonly IDropTableRelationMapper[] DATA = new IDropTableRelationMapper[] {
            new ItemDropTableRelationMapper(),
            new PerkDropTableRelationMapper(),
            new RelicDropTableRelationMapper(),
            new RuneDropTableRelationMapper(),
            new LoreDropTableRelationMapper(),
            new CursedRuneDropTableRelationMapper()
        };
    }
}
