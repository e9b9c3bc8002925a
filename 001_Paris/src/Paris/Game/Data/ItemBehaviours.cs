/*
 * Pickup behaviours that share one interface, each handling one kind of collectible. Every class
 * clones itself with MemberwiseClone. Read and Write carry only that class's payload, and classes
 * without fields read and write nothing. Most ApplyInGame methods forward the player's Status and
 * PersonalHUD to ApplyInMenu, so collecting in a level and granting from a menu take one code
 * path. The compass, shining treasure, bounty card and whistle behaviours instead set
 * DoorExitPrevented and SuperMagnetMode in Enqueue, then start their sequence in ApplyInGame and
 * do nothing in menus. The subweapon behaviour acts only in Enqueue.
 */
using Paris.Game.Actor;
using Paris.Game.Data;
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using Paris.Game.HUD;
using Paris.Engine.Audio;
using System.Linq;
using System;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Scene;
using Paris.Engine.Graphics;
using Paris.AnimationData;

namespace Paris.Game.Data
{
    /// <summary>
    /// Collectible that give one ore more credits to the player
    /// </summary>
    public class CreditItemBehaviour : IItemBehaviour
    {
        /// <summary>
        /// Added unchanged to CreditsCollected and stored as a single 32-bit int.
        /// </summary>
        public int CreditAmount { get; set; }

        /// <summary>
        /// The copy is shallow, but the only state is a value-type property, so the clone changes
        /// independently of the original.
        /// </summary>
        object global::System.ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        public void Enqueue(Player player)
        {
        }

        public void ApplyInGame(Player player)
        {
            ApplyInMenu(player.Status, player.PersonalHUD);
        }

        public void ApplyInMenu(PlayerStatus status, SPHud hud)
        {
            // With a null status nothing is granted; the hud argument is not used by this
            // behaviour.
            if (status != null)
            {
                status.CreditsCollected += CreditAmount;
            }
        }

        public void Read(BinaryReader reader)
        {
            CreditAmount = reader.ReadInt32();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(CreditAmount);
        }
    }

    public class BlackMarketCoinItemBehaviour : IItemBehaviour
    {
        public int CoinAmount { get; set; }

        object global::System.ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        public void Enqueue(Player player)
        {
        }

        public void ApplyInGame(Player player)
        {
            ApplyInMenu(player.Status, player.PersonalHUD);
        }

        public void ApplyInMenu(PlayerStatus status, SPHud hud)
        {
            // Coins are added and a pickup display item is queued only when a status exists.
            if (status != null)
            {
                status.BlackMarketCoins += CoinAmount;
                status.AddTreasureDisplayItem(TreasureAnimTypes.Pickup, 68, 0);
            }
            if (hud != null)
            {
                // The coin counter is shown and set to hide itself after a delay of 2.0,
                // independently of whether a status was given.
                hud.ShouldShowBlackMarketCoin = true;
                hud.BlackMarketCoinAutoHide = true;
                hud.BlackMarketCoinAutoHideDelay = 2.0f;
            }
        }

        public void Read(BinaryReader reader)
        {
            CoinAmount = reader.ReadInt32();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(CoinAmount);
        }
    }

    /// <summary>
    /// Collectible that heals the player for one or more health points
    /// </summary>
    public class HealingItemBehaviour : IItemBehaviour
    {
        public int HealAmount { get; set; }

        object global::System.ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        public void Enqueue(Player player)
        {
        }

        public void ApplyInGame(Player player)
        {
            // In a level the amount goes through HealPlayer, whereas in menus it is added straight
            // to HP.
            player.HealPlayer(HealAmount, true);
        }

        public void ApplyInMenu(PlayerStatus status, SPHud hud)
        {
            // Unlike the credit and coin behaviours there is no null check, so status must be
            // non-null. HP rises by exactly HealAmount with no cap in this method; for example, HP
            // 3 plus 2 gives 5.
            status.HP += HealAmount;
        }

        public void Read(BinaryReader reader)
        {
            HealAmount = reader.ReadInt32();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(HealAmount);
        }
    }

    /// <summary>
    /// Contains all information needed to display a picked up perk
    /// </summary>
    public class PerkCardItemBehaviour : IItemBehaviour
    {
        public PerkType Perk { get; set; }

        object global::System.ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        public void Enqueue(Player player)
        {
        }

        public void ApplyInGame(Player player)
        {
            ApplyInMenu(player.Status, player.PersonalHUD);
        }

        public void ApplyInMenu(PlayerStatus status, SPHud hud)
        {
            // The perk is looked up by casting the enum to an index into the game's perk table,
            // before any null check on status or hud.
            PerkInfo perk = GameInfo.Singleton.Perks[(int)Perk];
            // Curse perks are framed with the cursed card container and all other perks with the
            // regular card.
            ItemContainerType container = perk.Category == PerkCategory.Curse ? ItemContainerType.PerkCardCursed : ItemContainerType.PerkCard;
            ItemContainerInfo cinfo = ItemContainerData.INFO[(int)container];
            // The perk is recorded in the run progression even when status is null, so a menu
            // grant without a status still counts.
            GameInfo.Singleton.RunProgression.CollectedPerks.Add(Perk);

            if (status != null)
            {
                status.AddEffect(perk);
                // The pickup display uses the container type and the perk's selected icon.
                status.AddTreasureDisplayItem(TreasureAnimTypes.Pickup, container, (int)perk.IconSelected);
            }

            // Each application of a curse perk raises the run's curse count by one, so applying
            // the same curse twice counts twice.
            if (perk != null && perk.Category == PerkCategory.Curse)
            {
                GameInfo.Singleton.RunProgression.CursesApplied += 1;
            }

            if (hud != null)
            {
                // The popup places the icon at the container's item offset reduced to two
                // dimensions. With no container info it falls back to a zero offset, an empty
                // framing path and anim -1.
                hud.AddPopup(perk.Name, 
                             perk.Description,
                             cinfo != null ? cinfo.ItemOffset.ToVector2() : Vector2.Zero,
                             "2d\\Animations\\GameObjects\\Pickups\\Pickups",
                             (int)perk.IconSelected,
                             cinfo != null ? "2d\\Animations\\GameObjects\\Pickups\\Framing\\Framing" : "",
                             cinfo != null ? (int)cinfo.Anim.Value : -1);
            }

            //If the perk increases the max hp, we first recalculate what the max HP will be and then
            // heal the player with the added amount, maximizing it to the max hp, just in case the perk
            // decreases the hp too.
            if (status != null && perk.Stats.MaxHPPercentage != 0)
            {
                // Worked example: MaxHP 10 with +20 percent gives 12, delta 2, and HP 7 becomes 9.
                // With -50 percent MaxHP becomes 5 and delta -5. HP 8 becomes 3, but HP 3 would go
                // negative, so it stays at Math.Min(3, 5) = 3.
                int oldMaxHP = status.MaxHP;
                // The float result is truncated toward zero, so small gains can vanish; MaxHP 7
                // with +10 percent gives 7.7, which becomes 7, a delta of 0.
                status.MaxHP = (int)(status.MaxHP * (1.0f + (perk.Stats.MaxHPPercentage / 100.0f)));
                int deltaMaxHp = status.MaxHP - oldMaxHP;
                status.HP = ((status.HP + deltaMaxHp) >= 0) ? status.HP + deltaMaxHp : Math.Min(status.HP, status.MaxHP);
            }
        }

        public void Read(BinaryReader reader)
        {
            // Stored as a 32-bit int; Write casts it back the same way, so the two stay symmetric.
            Perk = (PerkType)reader.ReadInt32();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write((int)Perk);
        }
    }

    /// <summary>
    /// Contains all information needed to collect a lore item
    /// </summary>
    public class LoreItemBehaviour : IItemBehaviour
    {
        public LoreType Lore { get; set; }

        object global::System.ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        public void Enqueue(Player player)
        {
        }

        public void ApplyInGame(Player player)
        {
            ApplyInMenu(player.Status, player.PersonalHUD);
        }

        public void ApplyInMenu(PlayerStatus status, SPHud hud)
        {
            // Lore collection, including any HUD feedback, is handed to the status, which must be
            // non-null.
            status.CollectLore(Lore, hud);
        }

        public void Read(BinaryReader reader)
        {
            Lore = (LoreType)reader.ReadInt32();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write((int)Lore);
        }
    }

    /// <summary>
    /// Contains all information needed to collect a relic item
    /// </summary>
    public class RelicItemBehaviour : IItemBehaviour
    {
        public RelicType Relic { get; set; }

        object global::System.ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        public void Enqueue(Player player)
        {
        }

        public void ApplyInGame(Player player)
        {
            ApplyInMenu(player.Status, player.PersonalHUD);
        }

        public void ApplyInMenu(PlayerStatus status, SPHud hud)
        {
            // Same pattern as lore: the status collects the relic and receives the hud, and status
            // must be non-null.
            status.CollectRelic(Relic, hud);
        }

        public void Read(BinaryReader reader)
        {
            Relic = (RelicType)reader.ReadInt32();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write((int)Relic);
        }
    }

    /// <summary>
    /// Collectible that removes a tutorial restriction from the player
    /// </summary>
    public class TutorialUnlockItemBehaviour : IItemBehaviour
    {
        public TutorialRestrictionType RemoveRestriction { get; set; }

        object global::System.ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        public void Enqueue(Player player)
        {
        }

        public void ApplyInGame(Player player)
        {
            ApplyInMenu(player.Status, player.PersonalHUD);
        }

        public void ApplyInMenu(PlayerStatus status, SPHud hud)
        {
            // The restriction enum indexes TutorialRestrictionData.INFO, and that entry is removed
            // from the status's effects.
            status.RemoveEffect(TutorialRestrictionData.INFO[(int)RemoveRestriction]);
        }

        public void Read(BinaryReader reader)
        {
            RemoveRestriction = (TutorialRestrictionType)reader.ReadInt32();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write((int)RemoveRestriction);
        }
    }

    public class TutorialCompassItemBehaviour : IItemBehaviour
    {
        object global::System.ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        public void Enqueue(Player player)
        {
            // Door exits are blocked and super magnet mode is turned on as soon as the compass is
            // enqueued, ahead of its in-game effect.
            player.DoorExitPrevented = true;
            player.SuperMagnetMode = true;
        }

        public void ApplyInGame(Player player)
        {
            player.Status.AddTreasureDisplayItem(TreasureAnimTypes.Pickup, 37, 0);
            // A pickup display item is queued first, then the compass tutorial sequence starts on
            // the player.
            player.StartTutorialFoundCompass();
        }

        public void ApplyInMenu(PlayerStatus status, SPHud hud)
        {
        }

        /// <summary>
        /// Carries no payload, so the serialized item holds no bytes for this behaviour.
        /// </summary>
        public void Read(BinaryReader reader)
        {
        }

        public void Write(BinaryWriter writer)
        {
        }
    }

    public class SubweaponItemBehaviour : IItemBehaviour
    {
        object global::System.ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        public void Enqueue(Player player)
        {
           // Only a subweapon switch request is made at enqueue time; both apply methods are
           // empty.
           player.RequestSubweaponSwitch();
        }

        public void ApplyInGame(Player player)
        {
        }

        public void ApplyInMenu(PlayerStatus status, SPHud hud)
        {
        }

        public void Read(BinaryReader reader)
        {
        }

        public void Write(BinaryWriter writer)
        {
        }
    }

    public class KeyItemBehaviour : IItemBehaviour
    {
        object global::System.ICloneable.Clone()
        {
            return MemberwiseClone();

        }

        public void Enqueue(Player player)
        {
        }

        public void ApplyInGame(Player player)
        {
            ApplyInMenu(player.Status, player.PersonalHUD);
        }

        public void ApplyInMenu(PlayerStatus status, SPHud hud)
        {
            // Each application adds exactly one key; the status must be non-null.
            status.KeysCollected++;
        }

        public void Read(BinaryReader reader)
        {
        }

        public void Write(BinaryWriter writer)
        {
        }
    }

    /// <summary>
    /// Collectible treasure that launches player into the core collect minigame
    /// </summary>
    public class ShiningTreasureItemBehaviour : IItemBehaviour
    {
        /// <summary>
        /// Stored as a 32-bit int and passed to StartCoreCollect to choose the shell.
        /// </summary>
        public CoreShellData.Type CoreShell { get; set; }

        object global::System.ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        public void Enqueue(Player player)
        {
            player.DoorExitPrevented = true;
            player.SuperMagnetMode = true;
        }

        public void ApplyInGame(Player player)
        {
            // A core treasure display item is queued before the core collect sequence starts.
            player.Status.AddTreasureDisplayItem(TreasureAnimTypes.Core, 0, 0);
            player.StartCoreCollect(CoreShell);
        }

        public void ApplyInMenu(PlayerStatus status, SPHud hud)
        {
        }

        public void Read(BinaryReader reader)
        {
            CoreShell = (CoreShellData.Type)reader.ReadInt32();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write((int)CoreShell);
        }
    }

    public class BountyCardItemBehavior : IItemBehaviour
    {
        /// <summary>
        /// Unlike the other behaviours, both fields are stored as 16-bit values. Write truncates
        /// anything outside the Int16 range, so such a value would not round-trip.
        /// </summary>
        public PickupsAnimList BountyCard { get; set; }
        public BountyTypes BountyType { get; set; }
        object global::System.ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        public void Enqueue(Player player)
        {
            player.DoorExitPrevented = true;
            player.SuperMagnetMode = true;
        }

        public void ApplyInGame(Player player)
        {
            // Framed with the card-item-without-container type, using the card animation as the
            // icon.
            player.Status.AddTreasureDisplayItem(TreasureAnimTypes.Pickup, ItemContainerType.CardItemWithNoContainer,
                ((int)BountyCard));
            player.StartBountyCardMinigame(BountyType);
        }

        public void ApplyInMenu(PlayerStatus status, SPHud hud)
        {
        }

        public void Read(BinaryReader reader)
        {
            // The read order, BountyCard then BountyType, must mirror Write, or the two values
            // swap.
            BountyCard = (PickupsAnimList)reader.ReadInt16();
            BountyType = (BountyTypes)reader.ReadInt16();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write((global::System.Int16)((int)BountyCard));
            writer.Write((global::System.Int16)((int)BountyType));
        }
    }

    public class ChallengeWhistleItemBehavior : IItemBehaviour
    {
        object global::System.ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        public void Enqueue(Player player)
        {
            player.DoorExitPrevented = true;
            player.SuperMagnetMode = true;
        }

        public void ApplyInGame(Player player)
        {
            // Follows the same pattern as the compass: a pickup display item first, then the
            // whistle minigame starts.
            player.Status.AddTreasureDisplayItem(TreasureAnimTypes.Pickup, 76, 0);
            player.StartWhistleMinigame();
        }

        public void ApplyInMenu(PlayerStatus status, SPHud hud)
        {
        }

        public void Read(BinaryReader reader)
        {
        }

        public void Write(BinaryWriter writer)
        {
        }
    }

    /// <summary>
    /// Collectible that adds temporary hitpoints to the player
    /// </summary>
    public class ShieldItemBehaviour : IItemBehaviour
    {
        /// <summary>
        /// Added to TempHP rather than HP, stored as a 32-bit int.
        /// </summary>
        public int ShieldAmount { get; set; }
        object global::System.ICloneable.Clone()
        {
            return MemberwiseClone();
        }

        public void Enqueue(Player player)
        {
        }

        public void ApplyInGame(Player player)
        {
            ApplyInMenu(player.Status, player.PersonalHUD);
        }

        public void ApplyInMenu(PlayerStatus status, SPHud hud)
        {
            if (status != null)
            {
                status.TempHP += ShieldAmount;
            }
            // The screen flash runs only when a hud is given, so granting a shield from a menu
            // without a hud updates TempHP silently.
            if (hud != null)
            {
                Scene2d.Active.ApplyPlayfieldFlash(Playfield.FlashLayers.PLMask,
                    PlayerSettings.SHIELD_SCREEN_FLASH_START_COLOR, 
                    PlayerSettings.SHIELD_SCREEN_FLASH_END_COLOR,
                    0.4f,
                    0.03f,
                    0.4f);
            }
        }

        public void Read(BinaryReader reader)
        {
            ShieldAmount = reader.ReadInt32();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(ShieldAmount);
        }
    }
}
