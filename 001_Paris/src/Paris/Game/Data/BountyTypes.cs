/*
 * Enumerates bounty kinds; Count aliases None, so it equals 12, the number of real kinds.
 */
using System.ComponentModel;

namespace Paris.Game.Data
{
	public enum BountyTypes
	{
		Tutorial,
		BountyA,
		BountyB,
		BountyC,
		BountyD,
		Epic,
		Daily,
		Weekly,
		DemoBounty,
		DemoSingleMission,
		DemoTutorialAndSingleMission,
		DemoBossOnly,
		None,

		[Browsable(false)]
		Count = None
	}
}
