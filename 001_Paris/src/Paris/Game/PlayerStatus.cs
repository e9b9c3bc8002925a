/*
 * Tracks the player's state for one run: health, credits, slowdown energy, power points and the
 * effects (items, perks, rewards) that make up the combat stats. Health, temp health and credits
 * are not stored here but read and written straight through GameInfo.Singleton.RunProgression,
 * with clamping in the setters. Effects enter through AddEffect, AddStartingEffect or the random
 * perk roll, and every change calls ApplyStats, which rebuilds Stats from slotted, passive and
 * random effects and shifts max HP, slowdown energy and MaxPP by how much the totals changed.
 * Reset starts a run: it clears state, re-adds the save's active rewards and perks, then sets
 * starting HP. Collecting lore or relics updates the save and queues treasure items for display.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.System;
using Paris.Game.Actor;
using Paris.Game.Actor.Pickups;
using Paris.Game.Data;
using Paris.Game.HUD;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.System.Helper;

namespace Paris.Game
{
	public class PlayerStatus
	{
		public PlayerStatus()
		{
            // Loaded stays false until Reset has run once.
            Loaded = false;
            
            OldStats = new EffectStats();
            Stats = new EffectStats();

            // Indexed by (int)EffectSlot; each slotted effect occupies one entry and displaces
            // whatever held that slot before.
            SlottedEffects = new IEffectInfo[5];
            StartingEffects = new List<IEffectInfo>();
            PassiveEffects = new List<IEffectInfo>();

            ActiveUnlockCategories = new HashSet<EffectUnlockCategory>();
		}

        public bool Loaded { get; private set; }
        
        public bool LastFacingRight { get; set; }

        public int MaxHP
        {
            get { return GameInfo.Singleton.RunProgression.MaxHP; }
            // Max HP never drops below 1; changing it does not clamp HP, so callers set HP
            // afterwards when needed.
            set { GameInfo.Singleton.RunProgression.MaxHP = Math.Max(value, 1); }
        }

        public int HP
        {
            get { return GameInfo.Singleton.RunProgression.HP; }
            // Clamped to 0..MaxHP using the current MaxHP, so MaxHP must be updated before HP when
            // both change.
            set { GameInfo.Singleton.RunProgression.HP = ParisMath.Clamp(value, 0, MaxHP); }
        }
        
        public int TempHP
        {
            get { return GameInfo.Singleton.RunProgression.TempHP; }
            // Temp HP is kept within 0..3.
            set { GameInfo.Singleton.RunProgression.TempHP = ParisMath.Clamp(value, 0, 3); }
        }
        
        public int CreditsTotal
        {
            get
            {
            	// While the InfiniteMoney cheat is on, reads report 99999 and writes are ignored,
            	// leaving the stored total untouched.
            	if(CheatManager.Singleton.GetValue((int)GameCheats.InfiniteMoney) != 0) return 99999;
            	return GameInfo.Singleton.RunProgression.CreditsTotal;
            }
            set
            {
            	if(CheatManager.Singleton.GetValue((int)GameCheats.InfiniteMoney) != 0) return;
                value = Math.Max(value, 0);
                GameInfo.Singleton.RunProgression.CreditsTotal = value;
            }
        }

        public int CreditsCollected
        {
            get { return GameInfo.Singleton.RunProgression.CreditsCollected; }
            set
            {
                value = Math.Max(value, 0);
                // Only an increase also raises the total, by the difference; for example 10 to 15
                // adds 5 to CreditsTotal, while lowering the collected count leaves the total
                // alone. The total is written directly, so the InfiniteMoney check in CreditsTotal
                // does not apply here.
                if (GameInfo.Singleton.RunProgression.CreditsCollected < value)
                {
                    GameInfo.Singleton.RunProgression.CreditsTotal += (value - GameInfo.Singleton.RunProgression.CreditsCollected);
                }
                GameInfo.Singleton.RunProgression.CreditsCollected = value;
            }
        }

        public int MaxPP { get; set; }

        public float SlowdownEnergy { get; set; }
        public float SlowdownMaxEnergy { get; set; }
        public float SlowdownRegenDelay { get; set; }

        public int ChainCounter { get; set; }
        public int LastPetChainBonus { get; set; }

        /// <summary>
        /// Keys for this run
        /// </summary>
        public int KeysCollected { get; set; }

        public float ShockTimer { get; set; }
        
        public EffectStats OldStats { get; private set; }
        public EffectStats Stats { get; private set; }

        /// <summary>
        /// Perks rolled by ApplyRandomPerksIfEquipped, kept apart from PassiveEffects so a new roll
        /// can replace them; ApplyStats and GetActivePerks still count them.
        /// </summary>
        private List<IEffectInfo> randomPerks = new List<IEffectInfo>();

        public IEffectInfo[] SlottedEffects { get; private set; }
        public List<IEffectInfo> StartingEffects { get; private set; }
        public List<IEffectInfo> PassiveEffects { get; private set; }

        public HashSet<EffectUnlockCategory> ActiveUnlockCategories { get; private set; }

        public int PetEnemiesKilled { get; set; }

        public int BlackMarketCoins
        {
            // The save is the source of truth when present; the backing field is written on every
            // set and is what reads return while Save is null.
            get { return Save != null ? Save.BlackMarketCoins : blackMarketCoins; }
            set
            {
                blackMarketCoins = value;
                if (Save != null)
                {
                    Save.BlackMarketCoins = value;
                }
            }
        }

        private int blackMarketCoins;

        public bool HasPerfectReward { get; set; }
        public bool HasSpeedReward { get; set; }
        public float SpeedRewardTimer { get; set; }

        public SaveGame Save { get; set; }

        public bool DidHPOnDeath { get; set; }

        /// <summary>
        /// Starts a run. The order matters: stats are cleared and rebuilt, save unlocks are added,
        /// a weapon is guaranteed, and only then is starting HP computed from the final Stats.
        /// </summary>
        public void Reset()
		{
            Loaded = true;

            LastFacingRight = true;
            // MaxHP is set before HP so the HP clamp uses the new maximum.
            MaxHP = GetBaseStartingHP();
            HP = MaxHP;

            MaxPP = 3;

            SlowdownMaxEnergy = 300.0f;
            SlowdownEnergy = SlowdownMaxEnergy;
            SlowdownRegenDelay = 0.0f;
			            
            ChainCounter = 0;
            LastPetChainBonus = 0;

            KeysCollected = 0;
			
			ShockTimer = 0.0f;
            
            HasPerfectReward = false;
            HasSpeedReward = false;
            SpeedRewardTimer = 0.0f;
            
            OldStats.Clear();
            Stats.Clear();

            // Slot index 0 is left as it is across a reset; every other slot is emptied.
            for (int i = 0; i < SlottedEffects.Length; i++)
            {
                if(i != 0)
                {
                    SlottedEffects[i] = null;
                }
            }
            StartingEffects.Clear();
            PassiveEffects.Clear();
            ActiveUnlockCategories.Clear();

            // Rebuilds Stats and unlock categories from what remains in slot 0 before any
            // save-driven effects are added.
            ApplyStats();

            if (Save != null)
			{
				// Reward and perk state arrays share indices with GameInfo.Singleton.Rewards and
				// Perks; each entry marked UnlockedActive becomes a starting effect.
				for(int i = 0; i < Save.RewardState.Length; i++)
				{
					if (Save.RewardState[i] == RewardLockState.UnlockedActive)
                    {
                        AddStartingEffect(GameInfo.Singleton.Rewards[i]);
                    }
				}
				
				for(int i = 0; i < Save.PerkState.Length; i++)
				{
					if (Save.PerkState[i] == PerkLockState.UnlockedActive)
                    {
                        AddStartingEffect(GameInfo.Singleton.Perks[i]);
                    }
				}
			}
            
            // If nothing filled the weapon slot, a fixed item is placed there directly; because
            // AddEffect is bypassed, ApplyStats must be called by hand.
            if (SlottedEffects[(int)EffectSlot.Weapon] == null)
			{
                SlottedEffects[(int)EffectSlot.Weapon] = GameInfo.Singleton.Items[27];
                ApplyStats();
			}
			
			if (CheatManager.Singleton.IsActive((int)GameCheats.DemoMode))
			{
            	AddEffect(new DemoHackEffectInfo() { UnlockRewarded = EffectUnlockCategory.UnlockSubHelmet });
            	AddEffect(new DemoHackEffectInfo() { Stats = new EffectStats() { AimLock = EffectStat.Enabled } });
			}

            // Runs last so starting HP reflects every effect added above; it also refills HP.
            CalculateEffectiveStartingHP();
            
            this.DidHPOnDeath = false;
		}

        int GetBaseStartingHP()
        {
            // Hardcore takes precedence over demo mode: 50, then 200 in demo mode, otherwise 100.
            if (GameInfo.Singleton.IsHardcore)
            {
                return 50;
            }

            if (CheatManager.Singleton.IsActive((int)GameCheats.DemoMode))
            {
                return 200;
            }

            return 100;
        }

        /// <summary>
        /// Rolls random perks using Stats.RandomPerks as a point budget. The shuffled perk list is
        /// walked once, taking each perk whose price fits the remaining points, that does not
        /// itself grant random perks, has a rarity, has its drop requirement met and is not already
        /// passive. Example: budget 5, first fitting perk costs 3 (2 left), a later 3-cost perk is
        /// skipped, a 2-cost one is taken and the loop stops at 0. Each accepted perk calls
        /// ApplyStats, which refreshes ActiveUnlockCategories, so a perk can unlock the requirement
        /// of one later in the same roll.
        /// </summary>
        public void ApplyRandomPerksIfEquipped()
        {
            randomPerks.Clear();

            if (Stats.RandomPerks > (EffectStat)0)
            {
                List<PerkInfo> shuffledPerks = new List<PerkInfo>(GameInfo.Singleton.Perks);
                shuffledPerks.Shuffle(ParisMath.GetDefaultRandomStream());
                
                int points = (int)Stats.RandomPerks;
                for (int i = 0; points > 0 && i < shuffledPerks.Count; i++)
                {
                    PerkInfo info = shuffledPerks[i];
                    if (points >= info.PerksPrice && info.Stats.RandomPerks == (EffectStat)0 && info.Rarity != DropRarity.None &&
                        (info.DropRequirement == EffectUnlockCategory.None || ActiveUnlockCategories.Contains(info.DropRequirement)) &&
                        !PassiveEffects.Contains(info) && AddRandomEffect(info)) {
                        points -= info.PerksPrice;
                    }
                }
            }
        }

        public void CompleteMission()
        {
            // Finishing a mission refills slowdown energy and raises MaxHP by the stat's bonus;
            // current HP is not raised.
            SlowdownEnergy = SlowdownMaxEnergy;
            MaxHP += (int)Stats.ExtraMaxHPShipCompleted;
        }

        public void CalculateEffectiveStartingHP()
        {
            // Base HP is scaled by the percentage stat, truncated to int, then the flat MaxHP stat
            // is added. Example: base 100, 20% and +10 gives 120 then 130, and HP is refilled to
            // 130. This overwrites any earlier MaxHP increases, including those from
            // CompleteMission.
            MaxHP = (int)(GetBaseStartingHP() * (1 + (int)Stats.MaxHPPercentage / 100.0f));
            MaxHP += (int)Stats.MaxHP;
            HP = MaxHP;
        }

        /// <summary>
        /// Records the effect as a starting effect, applies it, then recomputes starting HP so it
        /// includes the new stats.
        /// </summary>
        public void AddStartingEffect(IEffectInfo effect)
        {
            StartingEffects.Add(effect);

            AddEffect(effect);
            
            CalculateEffectiveStartingHP();
        }

        public void RemoveStartingEffect(IEffectInfo effect)
        {
            StartingEffects.Remove(effect);

            RemoveEffect(effect);

            CalculateEffectiveStartingHP();
        }

        /// <summary>
        /// Routes an effect by slot. InfiniteSlot effects are always appended, so duplicates stack;
        /// UniqueSlot effects are added once and not if already rolled as a random perk; any other
        /// slot replaces its occupant. Null is ignored.
        /// </summary>
        public void AddEffect(IEffectInfo effect)
        {
            if (effect == null)
            {
                return;
            }

            if (effect.Slot == EffectSlot.InfiniteSlot)
            {
                PassiveEffects.Add(effect);
            }
            else if (effect.Slot == EffectSlot.UniqueSlot)
            {
                if (!PassiveEffects.Contains(effect) && !randomPerks.Contains(effect))
                {
                    PassiveEffects.Add(effect);
                }
            }
            else
            {
                // Removing the previous occupant also runs ApplyStats, so the stat change for
                // swapping is applied in two steps.
                RemoveEffect(SlottedEffects[(int)effect.Slot]);
                SlottedEffects[(int)effect.Slot] = effect;
                
                if (effect.Slot == EffectSlot.Subweapon)
                {
                    // A subweapon-slot effect is cast to ItemInfo, so only ItemInfo effects may
                    // use that slot.
                    GameInfo.Singleton.RunProgression.CurrentSubweapon = ((ItemInfo)effect).EnumName;
                }
            }

            ApplyStats();
        }

        /// <summary>
        /// Returns true only when the effect was added to randomPerks; slotted effects and
        /// duplicates of a unique perk are rejected, and the caller only spends points on true.
        /// </summary>
        bool AddRandomEffect(IEffectInfo effect)
        {
            if (effect == null)
            {
                return false;
            }

            if (effect.Slot == EffectSlot.InfiniteSlot)
            {
                randomPerks.Add(effect);
            }
            else if (effect.Slot == EffectSlot.UniqueSlot)
            {
                if (!randomPerks.Contains(effect) && !PassiveEffects.Contains(effect))
                {
                    randomPerks.Add(effect);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            ApplyStats();

            return true;
        }

        public void RemoveEffect(IEffectInfo effect)
        {
            if (effect == null)
            {
                return;
            }

            // List.Remove drops one occurrence, so a stacked InfiniteSlot effect added twice needs
            // two removals.
            if (effect.Slot == EffectSlot.InfiniteSlot || effect.Slot == EffectSlot.UniqueSlot)
            {
                PassiveEffects.Remove(effect);
            }
            else
            {
                // Clears the slot named by the effect's own Slot value, whichever effect currently
                // fills it.
                SlottedEffects[(int)effect.Slot] = null;
                
                if (effect.Slot == EffectSlot.Subweapon)
                {
                    GameInfo.Singleton.RunProgression.CurrentSubweapon = string.Empty;
                }
            }

            ApplyStats();
        }

        /// <summary>
        /// Rebuilds Stats from scratch on every call, so every change to SlottedEffects,
        /// PassiveEffects or randomPerks must be followed by this call.
        /// </summary>
        public void ApplyStats()
        {
            // Snapshot of the previous totals; the blocks after the loops use it to apply only the
            // difference.
            OldStats.Clear();
            OldStats.Add(Stats);

            Stats.Clear();
            ActiveUnlockCategories.Clear();

            foreach (IEffectInfo eff in SlottedEffects)
            {
                if (eff != null)
                {
                    if (eff.Stats != null)
                    {
                        Stats.Add(eff.Stats);
                    }

                    IEffectWithUnlockInfo unlockable = eff as IEffectWithUnlockInfo;
                    if (unlockable != null && unlockable.UnlockRewarded != EffectUnlockCategory.None)
                    {
                        ActiveUnlockCategories.Add(unlockable.UnlockRewarded);
                    }
                }
            }

            foreach (IEffectInfo eff in PassiveEffects)
            {
                if (eff != null)
                {
                    if (eff.Stats != null)
                    {
                        Stats.Add(eff.Stats);
                    }

                    IEffectWithUnlockInfo unlockable = eff as IEffectWithUnlockInfo;
                    if (unlockable != null && unlockable.UnlockRewarded != EffectUnlockCategory.None)
                    {
                        ActiveUnlockCategories.Add(unlockable.UnlockRewarded);
                    }
                }
            }

            foreach (IEffectInfo eff in randomPerks)
            {
                if (eff != null)
                {
                    if (eff.Stats != null)
                    {
                        Stats.Add(eff.Stats);
                    }

                    IEffectWithUnlockInfo unlockable = eff as IEffectWithUnlockInfo;
                    if (unlockable != null && unlockable.UnlockRewarded != EffectUnlockCategory.None)
                    {
                        ActiveUnlockCategories.Add(unlockable.UnlockRewarded);
                    }
                }
            }

            if (OldStats.MaxHP.Value != Stats.MaxHP.Value)
            {
                int maxHPDiff = (int)Stats.MaxHP - (int)OldStats.MaxHP;
                this.MaxHP += maxHPDiff;
                // Gains raise HP by the same amount; a loss lowers HP unless that would go below
                // zero, in which case HP is only capped at the new max. Example: MaxHP 100, HP 40,
                // stat +20 gives 120 and 60; HP 100 with stat -30 gives MaxHP 70 and HP 70.
                this.HP = this.HP + maxHPDiff >= 0 ? this.HP + maxHPDiff : Math.Min(this.HP, this.MaxHP);
            }
            
            if (OldStats.MaxSlowmoEnergy.Value != Stats.MaxSlowmoEnergy.Value)
            {
                // Maximum energy is 300 scaled by the percentage stat. Going from 0% to 50% gives
                // 450, and the 150 gained is added to current energy; on a loss, current energy is
                // only capped at the new maximum.
                float newSlowmoEnergy = 300.0f * (1 + (int)Stats.MaxSlowmoEnergy / 100.0f);
                float oldSlowmoEnergy = 300.0f * (1 + (int)OldStats.MaxSlowmoEnergy / 100.0f);
                float slowmoEnergyDiff = newSlowmoEnergy - oldSlowmoEnergy;
                this.SlowdownMaxEnergy = newSlowmoEnergy;
                this.SlowdownEnergy = slowmoEnergyDiff >= 0f ? this.SlowdownEnergy + slowmoEnergyDiff : Math.Min(this.SlowdownEnergy, SlowdownMaxEnergy);
            }

            if (OldStats.MaxPP.Value != Stats.MaxPP.Value)
            {
                MaxPP += (int)Stats.MaxPP - (int)OldStats.MaxPP;
            }

            // Lets the drop system re-read ActiveUnlockCategories after they are rebuilt.
            DropManager.Singleton.RefreshUnlocks(this);
        }

        /// <summary>
        /// Yields lazily in this order: passive perks, slotted perks, then random perks; changing
        /// either list while enumerating makes List enumeration throw.
        /// </summary>
        public IEnumerable<PerkInfo> GetActivePerks()
        {
            foreach (IEffectInfo info in PassiveEffects)
            {
                if (info is PerkInfo)
                {
                    yield return (PerkInfo)info;
                }
            }

            for (int i = 0; i < SlottedEffects.Length; i++)
            {
                if (SlottedEffects[i] != null && SlottedEffects[i] is PerkInfo)
                {
                    yield return (PerkInfo)SlottedEffects[i];
                }
            }
            
            foreach (IEffectInfo info in randomPerks)
            {
                if (info is PerkInfo)
                {
                    yield return (PerkInfo)info;
                }
            }
        }
        
        /// <summary>
        /// Both overloads append to the run's treasure list, which is shown later.
        /// </summary>
        public void AddTreasureDisplayItem(TreasureAnimTypes animType, int animation, int experienceBonus)
        {
            GameInfo.Singleton.RunProgression.TreasureDisplayItems.Add(new TreasureDisplayItem(animType, animation, experienceBonus));
        }
        
        public void AddTreasureDisplayItem(TreasureAnimTypes animType, ItemContainerType containerType, int animation, int experienceBonus = 0)
        {
            GameInfo.Singleton.RunProgression.TreasureDisplayItems.Add(new TreasureDisplayItem(animType, containerType, animation, experienceBonus));
        }

        /// <summary>
        /// Shows the hardcore card popup only when the bounty's reward is still hidden in the save;
        /// the save state itself is not changed here.
        /// </summary>
        public void UnlockHardcoreCard(BountyTypes bounty, SPHud hud)
		{
            if (bounty != BountyTypes.None)
            {
                RewardType rewardType = BountyData.BOUNTIES[(int)bounty].HardcoreReward;
                if (rewardType != RewardType.None && Save != null && Save.RewardState[(int)rewardType] == RewardLockState.Hidden)
                {
                    int animSelected = (int)GameInfo.Singleton.Rewards[(int)rewardType].IconSelected;
                    ItemContainerInfo container = ItemContainerData.INFO[(int)ItemContainerType.HardcoreCard];
                    if (container != null)
                    {
                        hud.AddPopup(LocID.Count, 
                            BountyData.BOUNTIES[(int)bounty].HardcorePopupDescription,
                            container.ItemOffset.ToVector2(),
                            "2d\\Animations\\GameObjects\\Pickups\\Pickups",
                            animSelected,
                            "2d\\Animations\\GameObjects\\Pickups\\Framing\\Framing",
                            (int)container.Anim.Value);
                    }
                }
            }
		}

        /// <summary>
        /// The popup title follows whether this lore was already unlocked, and a treasure display
        /// item is queued either way. On the first find outside demo mode the save is updated, the
        /// selection is reset to -1, and if no lore remains locked the all-lore achievement is
        /// tried and its relic queued for display. The lore is recorded as collected on every call,
        /// including repeats.
        /// </summary>
        public void CollectLore(LoreType lore, SPHud hud)
        {
            LoreInfo info = GameInfo.Singleton.Lores[(int)lore];
            if (hud != null)
            {
                hud.AddPopup(info.Title, Save != null && Save.LoreLockState[(int)lore] != LockState.Locked ? LocID.Relic_Found : LocID.Lore_New,
                    Vector2.Zero,
                    "2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)info.AnimSelected, "", -1);
            }
            AddTreasureDisplayItem(TreasureAnimTypes.Pickup, (int)info.AnimSelected, 0);
            
            if (!CheatManager.Singleton.IsActive((int)GameCheats.DemoMode) && Save != null && Save.LoreLockState[(int)lore] == LockState.Locked)
            {
                Save.LoreLockState[(int)lore] = LockState.UnlockedActive;
                Save.LastSelectedLore = -1;
                
                bool unlockAll = true;
                for (int i = 0; i < (int)LoreType.Count; i++)
                {
                    if (Save.LoreLockState[i] == LockState.Locked)
                    {
                        unlockAll = false;
                        break;
                    }
                }
                if (unlockAll && AchievementData.Unlock(AchievementID.AllLore))
                {
                    GameInfo.Singleton.RunProgression.TreasureDisplayItems.Add(new TreasureDisplayItem(TreasureAnimTypes.Pickup, (int)GameInfo.Singleton.Relics[(int)AchievementData.ACHIEVEMENTINFO[(int)AchievementID.AllLore].RelicToUnlock].AnimSelected, 0));
                }
            }

            GameInfo.Singleton.RunProgression.CollectedLores.Add(lore);
        }

        /// <summary>
        /// Works like CollectLore, except that the all-relics check ignores achievement and special
        /// relics, since those are not found as pickups here.
        /// </summary>
        public void CollectRelic(RelicType relic, SPHud hud)
        {
            List<RelicInfo> relics = GameInfo.Singleton.Relics;
            RelicInfo info = relics[(int)relic];
            if (hud != null)
            {
                hud.AddPopup(info.Name, Save != null && Save.RelicLockState[(int)relic] != LockState.Locked ? LocID.Relic_Found : LocID.Relic_New,
                    Vector2.Zero,
                    "2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)info.AnimSelected, "", -1);
            }
            AddTreasureDisplayItem(TreasureAnimTypes.Pickup, (int)info.AnimSelected, 0);
            
            if (!CheatManager.Singleton.IsActive((int)GameCheats.DemoMode) && Save != null && Save.RelicLockState[(int)relic] == LockState.Locked)
            {
                Save.RelicLockState[(int)relic] = LockState.UnlockedActive;
                Save.LastSelectedRelic = -1;

                bool unlockAll = true;
                for (int i = 0; i < (int)RelicType.Count; i++)
                {
                    if (!relics[i].IsAchievement && !relics[i].IsSpecial && Save.RelicLockState[i] == LockState.Locked)
                    {
                        unlockAll = false;
                        break;
                    }
                }
                if (unlockAll && AchievementData.Unlock(AchievementID.AllRelics))
                {
                    GameInfo.Singleton.RunProgression.TreasureDisplayItems.Add(new TreasureDisplayItem(TreasureAnimTypes.Pickup, (int)GameInfo.Singleton.Relics[(int)AchievementData.ACHIEVEMENTINFO[(int)AchievementID.AllRelics].RelicToUnlock].AnimSelected, 0));
                }
            }

            GameInfo.Singleton.RunProgression.CollectedRelics.Add(relic);
        }
	}
}
