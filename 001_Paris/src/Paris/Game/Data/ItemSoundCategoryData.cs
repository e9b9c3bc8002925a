/*
 * A lookup table of pickup sounds per item sound category. SOUNDS is indexed by category number,
 * and each row lists one or more SndID choices. Row 0 holds seven coin sounds, rows 1 and 2 hold
 * one life and one shield sound, rows 3 to 8 share one generic sound, and row 9 holds the key
 * sound.
 */
using Paris.Game.Actor;
using Paris.AnimationData;

namespace Paris.Game.Data
{
	public class ItemSoundCategoryData
	{
        public static readonly SndID[][] SOUNDS = new SndID[][]{
            new SndID[]{
                SndID.PlaceholderSound_PickupCoinsA,
				SndID.PlaceholderSound_PickupCoinsB,
				SndID.PlaceholderSound_PickupCoinsC,
				SndID.PlaceholderSound_PickupCoinsD,
				SndID.PlaceholderSound_PickupCoinsE,
				SndID.PlaceholderSound_PickupCoinsF,
				SndID.PlaceholderSound_PickupCoinsG
			},
            new SndID[]{
				SndID.PlaceholderSound_PickupLife
			},
            new SndID[]{
				SndID.PlaceholderSound_PickupShield
			},
            new SndID[]{
				SndID.PlaceholderSound_PickupOtherItems
			},
            new SndID[]{
				SndID.PlaceholderSound_PickupOtherItems
			},
            new SndID[]{
				SndID.PlaceholderSound_PickupOtherItems
			},
            new SndID[]{
				SndID.PlaceholderSound_PickupOtherItems
			},
			new SndID[]{
				SndID.PlaceholderSound_PickupOtherItems
			},
			new SndID[]{
				SndID.PlaceholderSound_PickupOtherItems
			},
            new SndID[]{
                SndID.PickupKey
                }};
	}
}
