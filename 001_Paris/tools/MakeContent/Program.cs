/*
 * A command-line tool that fills a content folder with files the game can load. Main fixes the
 * root folder and switches the context manager to serializing. It then writes the data lists, the
 * menu screens, the menu particle templates, the intro cutscene and the strings file. Every binary
 * file goes through Write or WriteTemplate, which pick the read-writer by the object's runtime
 * type. The data lists are driven by the id enums through Ids, and their text references through
 * Loc, which gives LocID.Count when no candidate name exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Menu;
using Paris.Engine.Menu.Control;
using Paris.Engine.Scene;
using Paris.Game.Cutscenes;
using Paris.Game.Data;
using Paris.Game.Menu.Control;
using Paris.Menu;

namespace MakeContent
{
	/// <summary>
	/// Writes the content the game reads, in its plainest working form, each file through the
	/// read-writer the content loader reads it with: the data lists GameInfo.Init loads (one record
	/// per id the code names), the menus of the title screen and the HUD (the controls the screens
	/// look up by name), the intro cutscene (empty), and the strings file (one line per LocID).
	/// Usage: MakeContent [content folder], by default 001_Paris/Content.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Set once in Main and joined to every output path, so a relative root resolves against
		/// the working directory.
		/// </summary>
		private static string root;

		public static int Main(string[] args)
		{
			// The first argument, if any, is the root; further arguments are ignored.
			root = args.Length > 0 ? args[0] : Path.Combine("001_Paris", "Content");
			// Some controls ask the context manager about the editor when made; none is drawn here.
			new ContextManager(null).Serializing = true;

			WriteLists();
			WriteMenus();
			// The HUD's menu particles are pooled from these game object templates.
			WriteTemplate(Paris.Game.Effects.MenuPickupFX.TEMPLATE, new Paris.Game.Effects.MenuPickupFX());
			// Both templates are written from fresh default MenuPickupFX objects; only their names
			// differ.
			WriteTemplate(Paris.Game.Effects.MenuPickupFX.SPARKLING_FX_TEMPLATE, new Paris.Game.Effects.MenuPickupFX());
			// The particles of the menu particle patterns.
			foreach (string particle in new string[] { "SparkleBurst", "Bubble", "ShellBreak", "ShellBreakSlow", "WhiteStar", "FreezeGlobeBreak", "FreezeBlast", "KeeperBottleBreak" })
			{
				// For "Bubble" the template name is FX\ParticleBubbleFX, stored as
				// 2d/Actor2d/FX/ParticleBubbleFX plus the pool's template extension.
				WriteTemplate("FX\\Particle" + particle + "FX", new Paris.Game.Effects.ParticleFX());
			}
			// WriteTemplate has just set ParisObject.SerializingInstances to false, so the
			// cutscene is written with the flag false.
			Write("Cutscenes\\Intro", new Cutscene());
			WriteStrings();
			// Any failure throws out of Main, so 0 is returned only after every file has been
			// written.
			return 0;
		}

		/// <summary>
		/// Writes obj to path (as the game names it, without extension) through the read-writer whose
		/// LinkedClass() names its type.
		/// </summary>
		private static void Write(string path, object obj)
		{
			// Backslashes become forward slashes so the combined path works where '/' is the
			// separator; "LevelInfo\LevelInfo" becomes root/LevelInfo/LevelInfo.bin.
			string file = Path.Combine(root, path.Replace('\\', '/') + ".bin");
			// CreateDirectory also makes every missing parent, root included, and does nothing for
			// a folder that already exists.
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			// File.Create overwrites a file left by an earlier run.
			using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
			{
				// The read-writer is chosen by the runtime type, so a List<LevelInfo> goes through
				// the one whose LinkedClass names that list type.
				ContextManager.GetReadWriter(obj.GetType()).Write(writer, obj);
			}
		}

		/// <summary>
		/// Writes a game object template under 2d\Actor2d: its class's full name, then what the class's
		/// read-writer writes of a template.
		/// </summary>
		private static void WriteTemplate(string template, GameObject2d obj)
		{
			string file = Path.Combine(root, "2d", "Actor2d", template.Replace('\\', '/') + GameObjectPoolManager.TEMPLATE_EXTENSION);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			// With the flag false, read-writers that branch on it, as TriggerReadWriter does,
			// leave out their instance-only fields.
			ParisObject.SerializingInstances = false;
			using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
			{
				// The full name carries no assembly; every particle template, for example, starts
				// with Paris.Game.Effects.ParticleFX.
				writer.Write(obj.GetType().FullName);
				ContextManager.GetReadWriter(obj.GetType()).Write(writer, obj);
			}
		}

		#region Data lists

		private static void WriteLists()
		{
			List<LevelInfo> levels = new List<LevelInfo>();
			// One level per LevelType below Count, named after its enum member, with doors on all
			// four sides and allowed in every environment.
			foreach (LevelType type in Ids<LevelType>())
			{
				// No scene is written: each path loads as an empty room.
				levels.Add(new LevelInfo(type.ToString(), type, DirectionFlags.Left | DirectionFlags.Right | DirectionFlags.Up | DirectionFlags.Down, Paris.Engine.Scene.EnvironmentTypeFlags.All));
			}
			Write("LevelInfo\\LevelInfo", levels);
			// The same list is written again as the demo list, so both files hold identical
			// levels.
			Write("LevelInfo\\DemoLevelInfo", levels);

			List<PerkInfo> perks = new List<PerkInfo>();
			foreach (PerkType type in Ids<PerkType>())
			{
				string name = type.ToString();
				// Loc tries the exact name before the stem, so a perk named Foo_2 takes perkFoo_2
				// if it exists and perkFoo otherwise. Names starting with Curse are curses and are
				// available from the start, as are names ending in _Start.
				perks.Add(new PerkInfo
				{
					EnumName = name,
					Name = Loc("perk" + name, "perk" + Stem(name)),
					Description = Loc("perkDesc" + name, "perkDesc" + Stem(name)),
					Category = name.StartsWith("Curse") ? PerkCategory.Curse : PerkCategory.Star,
					AvailableFromStart = name.EndsWith("_Start") || name.StartsWith("Curse"),
					PerksPrice = 1,
					ShopCreditPrice = 100,
					Stats = new EffectStats(),
				});
			}
			Write("Perks", perks);

			List<RewardInfo> rewards = new List<RewardInfo>();
			foreach (RewardType type in Ids<RewardType>())
			{
				string name = type.ToString();
				// Hardcore is checked before Ghost; any other name makes a Technique reward.
				rewards.Add(new RewardInfo
				{
					EnumName = name,
					Name = Loc("reward" + name, "reward" + Stem(name)),
					Description = Loc("rewardDesc" + name, "rewardDesc" + Stem(name)),
					Category = name.StartsWith("Hardcore") ? RewardCategory.Hardcore : name.StartsWith("Ghost") ? RewardCategory.Ghost : RewardCategory.Technique,
					MarketPrice = 1,
				});
			}
			Write("Rewards", rewards);

			List<ItemInfo> items = new List<ItemInfo>();
			foreach (ItemType type in Ids<ItemType>())
			{
				string name = type.ToString();
				// Items use "itm" plus the exact name, with no stem fallback, and every item costs
				// 100 credits.
				ItemInfo item = new ItemInfo { EnumName = name, Name = Loc("itm" + name), CreditPrice = 100 };
				PerkType perk;
				RelicType relic;
				// A behaviour is attached only when the rest of the name parses as a value of the
				// target enum. PerkCardFoo links perk Foo, RelicItemFoo links relic Foo, and other
				// items get none.
				if (name.StartsWith("PerkCard") && Enum.TryParse(name.Substring("PerkCard".Length), out perk))
				{
					item.ItemBehaviour = new PerkCardItemBehaviour { Perk = perk };
				}
				else if (name.StartsWith("RelicItem") && Enum.TryParse(name.Substring("RelicItem".Length), out relic))
				{
					item.ItemBehaviour = new RelicItemBehaviour { Relic = relic };
				}
				items.Add(item);
			}
			Write("Items", items);

			List<DropTableInfo> dropTables = new List<DropTableInfo>();
			foreach (DropTableType type in Ids<DropTableType>())
			{
				DropTableForeignKeyType key;
				// Relic, Lore, Shrine and CursedShrine each map to their own key, both perk
				// boosters map to Perk, and every other table draws items.
				switch (type)
				{
					case DropTableType.Relic: key = DropTableForeignKeyType.Relic; break;
					case DropTableType.Lore: key = DropTableForeignKeyType.Lore; break;
					case DropTableType.Shrine: key = DropTableForeignKeyType.Rune; break;
					case DropTableType.CursedShrine: key = DropTableForeignKeyType.CursedRune; break;
					case DropTableType.PerkBooster:
					case DropTableType.PerkBoosterGold: key = DropTableForeignKeyType.Perk; break;
					default: key = DropTableForeignKeyType.Item; break;
				}
				dropTables.Add(new DropTableInfo { EnumName = type.ToString(), ForeignKey = key });
			}
			Write("DropTables", dropTables);

			List<DropCategoryInfo> dropCategories = new List<DropCategoryInfo>();
			foreach (DropCategoryType type in Ids<DropCategoryType>())
			{
				// Drop categories carry only their enum name.
				dropCategories.Add(new DropCategoryInfo { EnumName = type.ToString() });
			}
			Write("DropCategories", dropCategories);

			List<RuneInfo> runes = new List<RuneInfo>();
			foreach (RuneType type in Ids<RuneType>())
			{
				string name = type.ToString();
				// Rune names come from "itm" plus the rune's name, like items, and descriptions
				// from "shrineDesc" plus it.
				runes.Add(new RuneInfo { EnumName = name, Name = Loc("itm" + name), Description = Loc("shrineDesc" + name) });
			}
			Write("Runes", runes);
			// The code names no cursed rune.
			Write("CursedRunes", new List<RuneInfo>());

			List<LoreInfo> lores = new List<LoreInfo>();
			foreach (LoreType type in Ids<LoreType>())
			{
				// The first four characters are dropped whatever they are, so loreA gives the
				// suffix A and the strings loreTitleA, loreSubtitleA and loreDescA. A name shorter
				// than four characters throws.
				string letter = type.ToString().Substring("lore".Length);
				lores.Add(new LoreInfo
				{
					EnumName = type.ToString(),
					Title = Loc("loreTitle" + letter),
					Subtitle = Loc("loreSubtitle" + letter),
					Description = Loc("loreDesc" + letter),
				});
			}
			Write("Lores", lores);

			List<RelicInfo> relics = new List<RelicInfo>();
			foreach (RelicType type in Ids<RelicType>())
			{
				string name = type.ToString();
				bool achievement = name.StartsWith("Achievement");
				// Achievement relics keep their whole name as the stem, and other relics drop the
				// first five characters. RelicRareFoo gives stem RareFoo, name relicRareFoo,
				// description relicDescRareFoo and Rare rarity. AchievementFoo gives name
				// achievementFoo, description relicDescAchievementFoo and no rarity.
				string stem = achievement ? name : name.Substring("Relic".Length);
				relics.Add(new RelicInfo
				{
					EnumName = name,
					Name = Loc(achievement ? "achievement" + name.Substring("Achievement".Length) : "relic" + stem),
					Description = Loc("relicDesc" + stem),
					IsAchievement = achievement,
					Rarity = achievement ? DropRarity.None : stem.StartsWith("Uncommon") ? DropRarity.Uncommon : stem.StartsWith("Rare") ? DropRarity.Rare : DropRarity.Common,
				});
			}
			Write("Relics", relics);

			// Every variant is drawn in every environment and in daily runs, at Common, Uncommon and
			// Rare in turn, except those GameInfo adds itself; the Cursed variant is the curse.
			List<MissionVariantInfo> variants = new List<MissionVariantInfo>();
			DropRarity[] rarities = { DropRarity.Common, DropRarity.Uncommon, DropRarity.Rare };
			foreach (MissionVariant type in Ids<MissionVariant>())
			{
				// These three get rarity None and are kept out of daily runs.
				bool forced = type == MissionVariant.BridgeCards || type == MissionVariant.LessTreasure || type == MissionVariant.GhostShip;
				// variants.Count is this variant's index, counting forced ones, so indexes 0, 1, 2
				// and 3 get Common, Uncommon, Rare and Common. A forced variant at index 1 still
				// uses up that slot, so the next variant gets Rare.
				DropRarity rarity = forced ? DropRarity.None : rarities[variants.Count % rarities.Length];
				MissionVariantInfo variant = new MissionVariantInfo
				{
					EnumName = type.ToString(),
					Stats = new MissionVariantStats(),
					VariantEffectDescription = Loc("variant" + type),
					Environment = EnvironmentTypeFlags.All,
					AvailableInDaily = !forced,
					HasCurse = type == MissionVariant.Cursed,
					RarityRunDaily = rarity,
				};
				// RarityPerEnvironment is filled in place, one entry per environment, each with
				// the same rarity as daily runs.
				for (int i = 0; i < variant.RarityPerEnvironment.Length; i++)
				{
					variant.RarityPerEnvironment[i] = rarity;
				}
				variants.Add(variant);
			}
			Write("MissionVariants", variants);
		}

		/// <summary>
		/// The members of an id enum in order, up to its Count (or None where Count stands on it).
		/// </summary>
		private static IEnumerable<T> Ids<T>() where T : struct, Enum
		{
			// Enum.Parse throws if T has no member named Count; Convert.ToInt32 reads its number
			// whatever the enum's underlying type.
			int count = Convert.ToInt32(Enum.Parse<T>("Count"));
			for (int i = 0; i < count; i++)
			{
				// Values are produced by number, not by name, so members must run from 0 without
				// gaps for every value to be a named one. The sequence is lazy and runs again on
				// each enumeration.
				yield return (T)Enum.ToObject(typeof(T), i);
			}
		}

		/// <summary>
		/// The first of the LocIDs named that exists, else LocID.Count (no string).
		/// </summary>
		private static LocID Loc(params string[] names)
		{
			foreach (string name in names)
			{
				LocID id;
				// IsDefined is needed because TryParse also accepts numeric text such as "5" and
				// returns that number even when no member has it; name matching here is
				// case-sensitive.
				if (Enum.TryParse(name, out id) && Enum.IsDefined(id))
				{
					return id;
				}
			}
			// Count lies outside the ids WriteStrings writes, since Ids stops before it.
			return LocID.Count;
		}

		/// <summary>
		/// A name without its trailing _number (the copies of one perk share their strings).
		/// </summary>
		private static string Stem(string name)
		{
			int underscore = name.LastIndexOf('_');
			// Cuts at the last underscore when that is not the first character: Foo_2 gives Foo,
			// Foo_Start also gives Foo, and Foo or _Foo stays whole.
			return underscore > 0 ? name.Substring(0, underscore) : name;
		}

		#endregion

		#region Menus

		private static void WriteMenus()
		{
			// Positions nest through the groups. LogoTitle sits at (240, 60) inside two groups at
			// the origin, while OptionsMenuSelectionControl at (100, 100), in a group at (480, 0),
			// lands a screen to the right at (580, 100).
			Write("Menu\\Project\\TitleScreen", Menu(
				Control<AnimatedObjectControl>("LogoBackground", 0, 0),
				Control<MenuTextureControl>("MiddleBanner", 0, 100),
				Control<MenuTextureControl>("BottomBanner", 0, 230),
				Group("MiddleBannerMenuGroup", 0, 0,
					Group("TitleMenuGroup", 0, 0,
						Control<AnimatedObjectControl>("LogoTitle", 240, 60),
						Control<MenuTextControl>("PressStart", 240, 200),
						Control<SelectionMenuControl>("MainMenuSelection", 324, 130),
						Control<SelectionMenuControl>("SaveSlotSelection", 324, 130)),
					Control<MenuTextControl>("MainMenuHeading", 240, 110),
					// A screen to the right: the options slide the middle banner's group a screen left.
					// The controls screen stands beside the options list, which it hides.
					Group("OptionsMenuGroup", 480, 0,
						Control<SelectionMenuControl>("OptionsMenuSelectionControl", 100, 100)),
					Control<InlineMenuControl>("ViewControls", 720, 100)),
				Group("BottomBannerMenuGroup", 0, 230,
					Control<MenuTextureControl>("BottomBannerResultsPreview", 0, 0)),
				Control<MenuTextControl>("GameCopyright", 8, 266),
				Control<MenuTextControl>("GameVersion", 400, 266),
				Control<MenuTextControl>("GameVersionDemoInfo", 400, 254),
				Control<AnimatedObjectControl>("LeftPortrait", 40, 140),
				Control<AnimatedObjectControl>("HubBigShip", 240, 135),
				Group("HubGroup", 0, 0,
					Control<PickControl>("HubPickControl", 240, 200)),
				Group("BountyGroup", 0, 0,
					Control<PickControl>("PickBountyControl", 240, 70),
					Dialog("BountyDesc", 136, 160)),
				Group("DestinationGroup", 0, 0,
					Control<MenuTextControl>("DestinationHeading", 240, 24),
					Control<MenuTextControl>("DestinationSubHeading", 240, 38),
					Control<PickControl>("PickDestinationControl", 240, 80),
					Control<DestinationBuffsControl>("DestinationBuffsControl", 240, 140),
					Dialog("DestinationBossDescription", 136, 190)),
				Group("PerkGroup", 0, 0,
					Control<CategoryTabControl>("PerkCategories", 240, 24),
					new PickControl { Name = "PickPerkControl", Position = new Vector3(240, 80, 0f), ToggleItems = true, ToggleWithAccept = true },
					Control<PerksActiveControl>("PerksActiveControl", 240, 220),
					Dialog("PerkDesc", 136, 150)),
				Group("RewardGroup", 0, 0,
					Control<CategoryTabControl>("RewardCategories", 240, 24),
					new PickControl { Name = "PickRewardControl", Position = new Vector3(240, 80, 0f), ToggleItems = true, ToggleWithAccept = true },
					Dialog("RewardDesc", 136, 150)),
				Group("ChallengeGroup", 0, 0,
					Control<PickControl>("PickChallengeControl", 240, 80),
					Dialog("ChallengeDesc", 136, 150)),
				Group("LoreGroup", 0, 0,
					Control<MenuTextControl>("LoreHeading", 240, 12),
					Control<CategoryTabControl>("LoreCategory", 240, 24),
					Control<PickControl>("PickLoreControl", 240, 80),
					Control<FloatTextControl>("LoreCompletion", 400, 24),
					Dialog("LoreDesc", 136, 150)),
				Group("Results", 0, 0,
					Control<MenuTextControl>("ResultHeading", 240, 20),
					Control<MenuTextControl>("ResultTitle", 240, 40),
					Control<MenuTextControl>("ResultSubScore", 240, 56),
					Control<MenuTextControl>("ResultSubTime", 240, 70),
					Internal("BossHealthBarControl", "ResultExperience", 140, 100),
					Control<FloatTextControl>("ResultExperienceLevel", 120, 100),
					Control<MenuTextControl>("ResultNextExperience", 240, 116),
					Control<FloatTextControl>("ResultExperienceAdded", 360, 100),
					Control<AnimatedObjectControl>("ResultTreasureChest", 240, 160),
					Control<CategoryTabControl>("ResultStatTabs", 240, 190),
					Dialog("ResultStatDialog", 136, 200)),
				Group("LeaderboardGroup", 0, 0,
					Control<CategoryTabControl>("LeaderboardCategory", 240, 24),
					Control<MenuTextControl>("LeaderboardBountyName", 240, 40),
					Internal("LeaderboardDisplayControl", "LeaderboardDisplay", 40, 60),
					Dialog("LeaderboardBestStatsDialog", 136, 200)),
				Box("ConfirmPopup", 120, 90, 240, 90,
					Control<MenuTextControl>("ConfirmPopupHeader", 120, 14),
					Dialog("ConfirmPopupDialog", 16, 20),
					Control<SelectionMenuControl>("ConfirmPopupSelection", 120, 72))));

			// The HUD menu: CoreIcon at (4, 4) inside CoreGroup at (400, 4) lands at (404, 8).
			// AlwaysVisibleGroup is a zero-size box whose children still take its position, and
			// the two overlay boxes cover the full 480 by 270.
			Write("Menu\\Project\\SCHud", Menu(
				Box("AlwaysVisibleGroup", 0, 0, 0, 0,
					Group("AlwaysVisibleTopGroup", 0, 0,
						Group("CoreGroup", 400, 4,
							Control<MenuTextureControl>("CoreArea", 0, 0),
							Control<AnimatedObjectControl>("CoreIcon", 4, 4),
							Control<FloatTextControl>("CoreCount", 24, 14),
							Control<FloatTextControl>("MaxCoreCount", 48, 14)),
						Control<AnimatedObjectControl>("BlackMarketCoinIcon", 340, 4),
						Control<FloatTextControl>("BlackMarketCoinCount", 360, 14)),
					Group("AlwaysVisibleBottomGroup", 0, 0,
						Control<MenuTextControl>("Timer", 240, 264))),
				Group("DarkenedTopGroup", 0, 0,
					Control<HPControl>("HealthBar", 4, 4),
					Control<FloatTextControl>("HP", 8, 24),
					Control<FloatTextControl>("MaxHP", 32, 24),
					Internal("AnimatedIconMeterControl", "KeyIcon", 80, 4),
					Control<FloatTextControl>("KeyMeter", 100, 14),
					Internal("AnimatedIconMeterControl", "ShieldIcon", 120, 4),
					Control<FloatTextControl>("ShieldMeter", 140, 14),
					Internal("AnimatedIconMeterControl", "MasterKey", 160, 4),
					Control<MenuTextureControl>("SubweaponArea", 200, 4),
					Control<AnimatedObjectControl>("SubweaponIcon", 204, 8),
					Control<AnimatedObjectControl>("CreditIcon", 260, 4),
					Control<FloatTextControl>("CreditCount", 280, 14),
					Internal("MinimapControl", "MinimapUpper", 420, 30)),
				Group("DarkenedBottomGroup", 0, 0,
					Internal("BossHealthBarControl", "BossHealthBar", 140, 250),
					Control<FloatTextControl>("BossHP", 240, 262),
					Control<FloatTextControl>("BossMaxHP", 270, 262),
					Control<MenuTextControl>("ChainHeading", 8, 240),
					Control<FloatTextControl>("ChainCounter", 8, 254),
					Control<MenuTextControl>("ChainX", 30, 254),
					Control<AnimatedObjectControl>("SpeedRewardIcon", 420, 240),
					Control<AnimatedObjectControl>("PerfectRewardIcon", 440, 240)),
				Box("CoreOverlay", 0, 0, 480, 270),
				Box("GlobalOverlay", 0, 0, 480, 270),
				Group("PauseMenu", 0, 0,
					Control<MenuTextureControl>("PauseMenuBanner", 0, 60),
					Control<MenuTextControl>("PauseMenuHeader", 240, 50),
					Control<SelectionMenuControl>("PauseMenuSelectionControl", 240, 90),
					Control<MenuTextControl>("PauseDestinationName", 240, 170),
					Control<DestinationBuffsControl>("PauseDestinationBuffsControl", 240, 190),
					Dialog("PauseDestinationBossDescription", 136, 210)),
				Group("StatusMenu", 0, 0,
					Control<CategoryTabControl>("StatusMenuCategoryControl", 240, 24),
					Control<PickControl>("StatusMenuPickControl", 240, 80),
					Dialog("StatusMenuDialogControl", 136, 150),
					Internal("BossHealthBarControl", "StatusMenuExperience", 140, 220),
					Control<FloatTextControl>("StatusMenuExperienceLevel", 120, 220),
					Control<MenuTextControl>("StatusMenuNextExperience", 240, 236),
					Control<AnimatedObjectControl>("StatusPortrait", 40, 140),
					Control<MenuTextureControl>("StatusBottomBanner", 0, 230)),
				Group("OptionsMenu", 0, 0,
					Control<SelectionMenuControl>("OptionsMenuSelectionControl", 100, 100)),
				Control<InlineMenuControl>("ViewControls", 240, 100),
				Dialog("ExitConfirmDialog", 136, 100),
				Control<SelectionMenuControl>("ExitConfirmSelection", 240, 150)));

			// The level-up screen: three icons share one spot in LevelUpContentGroup, each under
			// its own name so the screen can look it up.
			Write("Menu\\Project\\LevelUpScreen", Menu(
				Group("LevelUpGroup", 0, 0,
					Group("LevelUpHeadingGroup", 0, 40,
						Control<FloatTextControl>("LevelUpHeading", 240, 0),
						Control<MenuTextControl>("LevelUpSubheading", 240, 14)),
					Group("LevelUpContentGroup", 0, 80,
						Control<AnimatedObjectControl>("LevelUpIcon", 240, 20),
						Control<AnimatedObjectControl>("LevelUpBlackMarketIcon", 240, 20),
						Control<AnimatedObjectControl>("ErrorIcon", 240, 20),
						Dialog("LevelUpLongMessage", 136, 50)),
					Group("LevelUpBoosterGroup", 0, 80,
						Control<AnimatedObjectControl>("LevelUpBoosterIcon", 240, 20)))));

			// The perk help screen: three columns of the same shape that differ only in name and
			// x.
			Write("Menu\\Project\\PerkHelpScreen", Menu(
				Group("PerkHelpControl", 0, 0,
					Group("PerkHelpHeadingGroup", 0, 30,
						Control<MenuTextControl>("PerkHelpHeading", 240, 0),
						Control<MenuTextControl>("PerkHelpSubHeading", 240, 14)),
					Column("LeftColumn", 16),
					Column("MiddleColumn", 168),
					Column("RightColumn", 320))));

			// The minigame screen and its confirmation groups; ConfirmWindow and ConfirmSelection
			// sit at the top level, outside every group.
			Write("Menu\\Project\\ButtonMashMinigame", Menu(
				Group("MinigameGroup", 0, 0,
					Group("MinigameHeadingGroup", 0, 30,
						Control<MenuTextControl>("MinigameHeading", 240, 0),
						Control<MenuTextControl>("MinigameSubHeading", 240, 14)),
					Group("MinigameItemGroup", 0, 80,
						Control<AnimatedObjectControl>("MinigameItemIcon", 240, 20)),
					Group("MinigameButtonMashGroup", 0, 160,
						Internal("ButtonMashControl", "MinigameButtonMashControl", 240, 20))),
				Group("PearlConfirmGroup", 0, 0,
					Group("PearlConfirmHeadingGroup", 0, 30,
						Control<FloatTextControl>("PearlConfirmHeading", 240, 0),
						Control<FloatTextControl>("PearlConfirmSubHeading", 240, 14)),
					Control<AnimatedObjectControl>("PearlConfirmCompass", 240, 100),
					Control<AnimatedObjectControl>("PearlConfirmItem", 240, 100),
					Dialog("FindCompassDescription", 136, 160),
					Control<AnimatedObjectControl>("PearlCard", 240, 100),
					Control<MenuTextureControl>("PearlCardDifficulty", 220, 140),
					Control<FloatTextControl>("PearlCardDifficultyValue", 250, 150),
					Control<AnimatedObjectControl>("PearlCardBackground", 240, 100),
					Control<AnimatedObjectControl>("PearlCardForeground", 240, 100)),
				Group("BoosterConfirmGroup", 0, 0,
					Control<MenuTextureControl>("BoosterConfirmBanner", 0, 60),
					Group("BoosterConfirmHeadingGroup", 0, 30,
						Control<MenuTextControl>("BoosterConfirmHeading", 240, 0),
						Control<MenuTextControl>("BoosterConfirmSubHeading", 240, 14)),
					Group("BoosterConfirmCardGroup", 160, 80,
						Control<AnimatedObjectControl>("BoosterConfirmCardFG", 0, 0),
						Control<FloatTextControl>("BoosterConfirmCardCost", 0, 60)),
					Group("BoosterConfirmSecondCardGroup", 320, 80,
						Control<MenuTextureControl>("BoosterConfirmSecondCardBG", 0, 0),
						Control<MenuTextureControl>("BoosterConfirmSecondCardBG2", 0, 0),
						Control<AnimatedObjectControl>("BoosterConfirmSecondCardFG", 0, 0),
						Control<FloatTextControl>("BoosterConfirmSecondCardCost", 0, 60)),
					Group("BoosterConfirmCardNameGroup", 0, 160,
						Control<MenuTextControl>("BoosterConfirmCardName", 240, 0),
						Control<MenuTextControl>("BoosterConfirmCardSubtitle", 240, 14)),
					Group("BoosterConfirmCardDescriptionGroup", 0, 190,
						Dialog("BoosterConfirmCardDescription", 136, 0))),
				Group("BountyCardGroup", 0, 0,
					Control<MenuTextureControl>("BountyCardBackground", 120, 40),
					Control<MenuTextControl>("BountyCardTitle", 240, 60),
					Control<MenuTextControl>("BountyCardBountyValue", 240, 80),
					Dialog("BountyCardDescription", 136, 110),
					Control<MenuTextureControl>("BountyCardCore", 200, 180),
					Control<MenuTextControl>("BountyCardCoreValue", 240, 190)),
				Control<MenuTextureControl>("ConfirmWindow", 120, 90),
				Control<SelectionMenuControl>("ConfirmSelection", 240, 120)));
		}

		private static GameMenu Menu(params MenuObject[] controls)
		{
			GameMenu menu = new GameMenu();
			// Controls keep the order in which they are passed.
			menu.ObjectList.AddRange(controls);
			return menu;
		}

		private static T Control<T>(string name, float x, float y) where T : MenuObject, new()
		{
			// Z is always 0, and the type's parameterless constructor makes the control.
			return new T { Name = name, Position = new Vector3(x, y, 0f) };
		}

		/// <summary>
		/// A control of a class the game keeps internal, made by its name.
		/// </summary>
		private static MenuObject Internal(string className, string name, float x, float y)
		{
			// The class is looked up in the assembly that defines PickControl, and passing true
			// lets Activator use a non-public parameterless constructor. An unknown class name
			// gives a null type, and CreateInstance then throws.
			MenuObject control = (MenuObject)Activator.CreateInstance(typeof(PickControl).Assembly.GetType("Paris.Game.Menu.Control." + className), true);
			control.Name = name;
			control.Position = new Vector3(x, y, 0f);
			return control;
		}

		private static DialogControl Dialog(string name, float x, float y)
		{
			return Control<DialogControl>(name, x, y);
		}

		/// <summary>
		/// A group; its controls are placed from its position.
		/// </summary>
		private static GroupControl Group(string name, float x, float y, params MenuObject[] children)
		{
			GroupControl group = Control<GroupControl>(name, x, y);
			foreach (MenuObject child in children)
			{
				group.Add(child);
			}
			return group;
		}

		/// <summary>
		/// A box of one colour (dark, half seen) holding controls placed from its position.
		/// </summary>
		private static ColoredBoxControl Box(string name, float x, float y, float width, float height, params MenuObject[] children)
		{
			ColoredBoxControl box = Control<ColoredBoxControl>(name, x, y);
			// Black with alpha 160 out of 255.
			box.Color = new Color(0, 0, 0, 160);
			box.Size = new Vector2(width, height);
			foreach (MenuObject child in children)
			{
				box.Add(child);
			}
			return box;
		}

		private static GroupControl Column(string prefix, float x)
		{
			// Every column sits at y 70; the prefix "LeftColumn" yields LeftColumnGroup,
			// LeftColumnAnimation and LeftColumnDialogControl.
			return Group(prefix + "Group", x, 70,
				Control<AnimatedObjectControl>(prefix + "Animation", 72, 20),
				Dialog(prefix + "DialogControl", 0, 60));
		}

		#endregion

		/// <summary>
		/// The strings file LocManager reads: a header, then each LocID's number, its name and an
		/// English text made of the words of its name (its lower-case prefix dropped).
		/// </summary>
		private static void WriteStrings()
		{
			// One tab-separated header that names the id, the name and three language columns.
			List<string> lines = new List<string> { "ID\tName\ten\tfr\tja" };
			foreach (LocID id in Ids<LocID>())
			{
				// A LocID numbered 5 and named perkDescMaxHP would give "5", the name, "Desc Max
				// HP" and two empty columns for fr and ja.
				lines.Add(string.Format("{0}\t{1}\t{2}\t\t", (int)id, id, Words(id.ToString())));
			}
			// Root already exists here because the earlier Write calls created it, and
			// File.WriteAllLines overwrites any previous file.
			File.WriteAllLines(Path.Combine(root, "Strings.txt"), lines);
		}

		private static string Words(string name)
		{
			int start = 0;
			// Skips the leading lower-case run: perkDescMaxHP starts at index 4, the D.
			while (start < name.Length && char.IsLower(name[start]))
			{
				start++;
			}
			if (start == name.Length)
			{
				// An all-lower-case name such as ok starts again at 0 instead of giving empty
				// text.
				start = 0;
			}
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			for (int i = start; i < name.Length; i++)
			{
				char c = name[i];
				if (c == '_')
				{
					c = ' ';
				}
				else if (i > start && char.IsUpper(c) && !char.IsUpper(name[i - 1]))
				{
					text.Append(' ');
				}
				text.Append(c);
			}
			// Trim removes the space left by a leading or trailing underscore.
			return text.ToString().Trim();
		}
	}
}
