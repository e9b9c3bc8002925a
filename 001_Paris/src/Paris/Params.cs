/*
 * Enumerations for cheat choices, demo modes, mission discovery, launch options and path
 * directions, plus a small interface that exposes a cleared state. The launch-option enum uses
 * System.ComponentModel attributes, so a property grid or similar reader can show each option's
 * description and hide the entries marked as not browsable.
 */
using System;
using Paris.Engine;
using Microsoft.Xna.Framework;
using System.ComponentModel;

namespace Paris
{
	public enum BossStageCheat
	{
		Off = 0,
		Bullseye = 1,
		Goldfeathers = 2,
		VonGuu = 3,
		Gwarlock = 4
	}

	public enum DemoModeSettings
	{
		/// <summary>
		/// DemoMode is Off.
		/// </summary>
		Off = 0,
		DemoSingleMission = 1,
		DemoTutMission = 2,
		DemoRandomBounty = 3,
	}

	/// <summary>
	/// Represents the state of a mission.
	/// </summary>
	public enum DiscoveryState
	{
		Hidden,
		UnknownUnvisited,
		RevealedUnvisited,
		Visited
	}

	/// <summary>
	/// Flags lets these values combine by bitwise OR, and each one is a distinct power of two. For
	/// example, Windowed | NoSound is 2 + 128 = 130, and each bit can be tested on its own. None,
	/// 0, means no option is set.
	/// </summary>
	[Flags]
	public enum ParamFlag
	{
		[Browsable(false)]
		None = 0,
		[Description("Force windowed start")]
		Windowed = 2,
		[Description("Always render 1 frame for 1 update. Recommended for PCs that don't have any issues running at 60.")]
		ForceDraw = 4,
		[Description("Try to render as fast as possible.")]
		DisableVSync = 8,
		[Description("Singlethread loading. Can improve load times.")]
		SingleThread = 16,
		[Description("Will sleep instead of looping to run at 60. Less accurate.")]
		PowerSave = 32,
		[Description("Allows main game thread to run on a multiple threads.")]
		MultiThreadGame = 64,
		[Description("Mute all sounds.")]
		NoSound = 128,
		[Description("Disable mouse grab inside window?")]
		DisableMouseGrab = 512,
	}

	public enum PathDirections
	{
		[Browsable(false)]
		None = 0,
		Right = 1,
		Left = 2,
		Up = 3,
		Down = 4,
		/// <summary>
		/// Count comes out as 5, one past Down, and is hidden from browsing.
		/// </summary>
		[Browsable(false)]
		Count
	}

	public enum PerkCheatValues
	{
		Off = 0,
		Reveal = 1,
		RevealUnlimitedPerks = 2
	}

	public enum TitleCutsceneCheat
	{
		Off = 0,
		DepartureIntro = 1,
		ArmadaIntro1 = 2,
		ArmadaIntro2 = 3,
		ArmadaIntro3 = 4,
		ArmadaIntro4 = 5,
		LighthouseIntro = 6,
		Getaway = 7,
		GetawayGhost = 8,
		MidGameGwarlockChaseScene = 9,
		MidGameGwarlockFull = 10
	}

	public interface IScriptedLockdownHandler
	{
		bool IsCleared { get; }
	}
}
