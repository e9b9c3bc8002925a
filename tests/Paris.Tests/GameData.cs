using System;
using System.Collections.Generic;
using System.IO;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Save;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;
using Paris.Game;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Controller;
using Paris.Game.Data;
using Paris.System.Input;

namespace Paris.Tests
{
	/// <summary>
	/// The game's data lists, built here, written by the game's list read-writers into a content
	/// folder of the tests' own and loaded by GameInfo.Init, once per test run. A host player with
	/// a SaveGame plays on them; saves go to a folder of their own.
	/// </summary>
	internal static class GameData
	{
		/// <summary>
		/// Items 1 to 6 drop from GoldSmall: three common, two uncommon, one rare.
		/// </summary>
		public static readonly DropRarity[] GOLD_SMALL_RARITIES = { DropRarity.Common, DropRarity.Common, DropRarity.Common, DropRarity.Uncommon, DropRarity.Uncommon, DropRarity.Rare };

		/// <summary>
		/// The variants every mission may get whatever it rolls; they are never rolled.
		/// </summary>
		public static readonly MissionVariant[] FORCED_VARIANTS = { MissionVariant.BridgeCards, MissionVariant.RelicShop, MissionVariant.Library, MissionVariant.Rich, MissionVariant.LessTreasure, MissionVariant.GhostShip };

		private static readonly object sync = new object();
		private static bool loaded;

		public static string Root { get; private set; }

		public static SaveGame HostSave { get; private set; }

		public static Player Player { get; private set; }

		/// <summary>
		/// A variant that is only ever given as a curse.
		/// </summary>
		public static bool IsCurse(int variant)
		{
			return variant % 7 == 0 && Array.IndexOf(FORCED_VARIANTS, (MissionVariant)variant) < 0;
		}

		/// <summary>
		/// The rarity a variant is rolled at in every environment, or None.
		/// </summary>
		public static DropRarity RarityOf(int variant)
		{
			if (IsCurse(variant) || Array.IndexOf(FORCED_VARIANTS, (MissionVariant)variant) >= 0)
			{
				return DropRarity.None;
			}
			return (DropRarity)(variant % 3);
		}

		public static void Load()
		{
			lock (sync)
			{
				if (loaded)
				{
					return;
				}

				Root = Path.Combine(Path.GetTempPath(), "ParisTests" + Guid.NewGuid().ToString("N"));
				AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(Root, true);
				string content = Path.Combine(Root, "Content");
				Directory.CreateDirectory(Path.Combine(content, "LevelInfo"));
				WriteList(content, "LevelInfo\\LevelInfo", new List<LevelInfo>
				{
					new LevelInfo("A", LevelType.Traversal, DirectionFlags.Left, EnvironmentTypeFlags.All),
					new LevelInfo("B", LevelType.Traversal, DirectionFlags.Right, EnvironmentTypeFlags.All),
					new LevelInfo("C", LevelType.Battle, DirectionFlags.Up, EnvironmentTypeFlags.All),
				});
				WriteList(content, "LevelInfo\\DemoLevelInfo", new List<LevelInfo> { new LevelInfo("D", LevelType.Shop, DirectionFlags.Down, EnvironmentTypeFlags.All) });
				WriteList(content, "Perks", Build<PerkInfo>((int)PerkType.Count, (p, i) =>
				{
					p.EnumName = ((PerkType)i).ToString();
					p.Stats = new EffectStats();
					p.Rarity = (DropRarity)(i % 3);
					p.PerksPrice = 1;
					p.AvailableFromStart = i < 3;
				}));
				WriteList(content, "Rewards", Build<RewardInfo>((int)RewardType.Count, (r, i) =>
				{
					r.EnumName = ((RewardType)i).ToString();
					r.LevelRequired = i == 1 ? 3 : i == 2 ? 1 : 0;
					r.BountiesRequired = i == 2 ? 1 : 0;
				}));
				WriteList(content, "Items", Build<ItemInfo>(30, (item, i) =>
				{
					item.EnumName = i == 29 ? "Key" : "Item" + i;
					if (i >= 1 && i <= GOLD_SMALL_RARITIES.Length)
					{
						item.Drops.Add(new EntryDropInfo { Table = DropTableType.GoldSmall, Rarity = GOLD_SMALL_RARITIES[i - 1] });
					}
				}));
				WriteList(content, "DropTables", Build<DropTableInfo>((int)DropTableType.Count, (t, i) =>
				{
					t.EnumName = ((DropTableType)i).ToString();
					t.ForeignKey = ForeignKeyOf((DropTableType)i);
					t.LikelihoodCommon = 3;
					t.LikelihoodUncommon = 2;
					t.LikelihoodRare = 1;
				}));
				WriteList(content, "DropCategories", Build<DropCategoryInfo>((int)DropCategoryType.Count, (c, i) =>
				{
					c.EnumName = ((DropCategoryType)i).ToString();
					c.Chain.Add(new DropRuleInfo { Table = DropTableType.GoldSmall, Guarantee = 1 });
				}));
				WriteList(content, "Runes", Build<RuneInfo>((int)RuneType.Count, (r, i) => r.EnumName = ((RuneType)i).ToString()));
				WriteList(content, "CursedRunes", Build<RuneInfo>(3, (r, i) => r.EnumName = "Cursed" + i));
				WriteList(content, "Lores", Build<LoreInfo>((int)LoreType.Count, (l, i) => l.EnumName = ((LoreType)i).ToString()));
				WriteList(content, "Relics", Build<RelicInfo>((int)RelicType.Count, (r, i) => r.EnumName = ((RelicType)i).ToString()));
				WriteList(content, "MissionVariants", Build<MissionVariantInfo>((int)MissionVariant.Count, (v, i) =>
				{
					v.EnumName = ((MissionVariant)i).ToString();
					v.Stats = new MissionVariantStats();
					v.DifficultyModifier = 1;
					v.HasCurse = IsCurse(i);
					v.IsHiddenVariant = Array.IndexOf(FORCED_VARIANTS, (MissionVariant)i) >= 0;
					v.AvailableInDaily = true;
					for (int k = 0; k < v.RarityPerEnvironment.Length; k++)
					{
						v.RarityPerEnvironment[k] = RarityOf(i);
					}
					v.RarityRunDaily = RarityOf(i);
				}));

				// Set up as the game's start does it, with nothing drawn and no seed server.
				GameContextManager contextManager = new GameContextManager(null);
				contextManager.ContentRoot = content;
				AchievementManager.Singleton.Count = (int)AchievementID.Count;
				SaveSystemBase.Singleton.Folder = Path.Combine(Root, "Saves");
				GameInfo.RANDOM_URL = "http://localhost:9/";
				GameInfo.Singleton.Init();

				HostSave = new SaveGame(0);
				PlayerManager.Singleton.ControllerType = typeof(PlayerController);
				PlayerManager.Singleton.AddPlayer(ParisInputType.PlayerOne).Save = HostSave;

				// The player takes its hook from the hook template when it joins a scene.
				Directory.CreateDirectory(Path.Combine(content, "Hooks"));
				using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(content, "Hooks", "Hook.bin"))))
				{
					writer.Write(typeof(HookShot).FullName);
					ContextManager.GetReadWriter(typeof(HookShot)).Write(writer, new HookShot());
				}
				Player = new Player();
				Scene2d.Active = new Scene2d();
				Player.SetPlayerInfo(PlayerManager.Singleton.HostPlayer);
				Scene2d.Active = null;
				loaded = true;
			}
		}

		private static DropTableForeignKeyType ForeignKeyOf(DropTableType table)
		{
			switch (table)
			{
				case DropTableType.PerkBooster:
					return DropTableForeignKeyType.Perk;
				case DropTableType.Shrine:
					return DropTableForeignKeyType.Rune;
				case DropTableType.CursedShrine:
					return DropTableForeignKeyType.CursedRune;
				case DropTableType.Lore:
					return DropTableForeignKeyType.Lore;
				default:
					return DropTableForeignKeyType.Item;
			}
		}

		private static List<T> Build<T>(int count, Action<T, int> fill) where T : new()
		{
			List<T> list = new List<T>();
			for (int i = 0; i < count; i++)
			{
				T info = new T();
				fill(info, i);
				list.Add(info);
			}
			return list;
		}

		private static void WriteList<T>(string content, string path, List<T> list)
		{
			TextWriter console = Console.Out;
			using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(content, path.Replace('\\', Path.DirectorySeparatorChar)) + ".bin")))
			{
				// The perk, reward, rune and variant read-writers print code lines while writing.
				Console.SetOut(TextWriter.Null);
				ContextManager.GetReadWriter(typeof(List<T>)).Write(writer, list);
				Console.SetOut(console);
			}
		}
	}
}
