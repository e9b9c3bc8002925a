/*
 * Holds one mission variant's settings: a name, difficulty and availability flags, an icon, an
 * environment mask, a description ID, drop rarities and a MissionVariantStats block of effect
 * values, with Category attributes grouping them for display. Only EnumName raises
 * PropertyChanged; the other properties change silently. Clone copies the name, the stats and the
 * rarity array, so the copy can be edited without touching them in the original.
 */
using System;
using System.ComponentModel;
using Paris.Game.Data;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Scene;

namespace Paris.Game.Data
{
	public class MissionVariantInfo : INotifyPropertyChanged, ICloneable
	{
		private string enumName;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Starts with five default entries; RarityPerEnvironment hands out this same array, so
		/// writing an element through it changes this object.
		/// </summary>
		DropRarity[] raritesPerEnvironment = new DropRarity[5];

		#region Properties

		[Category("Info")]
		public string EnumName
		{
			get
			{
				return this.enumName;
			}

			set
			{
				this.enumName = value;
				NotifyPropertyChanged("EnumName");
			}
		}

        [Category("Info")]
		public int DifficultyModifier { get; set; }

		[Category("Info")]
		public bool Stacking { get; set; }

		[Category("Info")]
		public MissionvariantAnimList Icon { get; set; }

		[Category("Info")]
		public bool IsHiddenVariant { get; set; }

		[Category("Info")]
		public int MinimumCoresRequired { get; set; }

		[Category("Info")]
		public bool HasCurse { get; set; }

		[Category("Behaviour")]
		public MissionVariantStats Stats { get; set; }

		[Category("Info")]
		public EnvironmentTypeFlags Environment { get; set; }

		[Category("Info")]
		public bool AvailableInDaily { get; set; }

		[Category("Info")]
		public LocID VariantEffectDescription { get; set; }

		[Category("Behaviour")]
		public DropRarity[] RarityPerEnvironment { get { return raritesPerEnvironment; } set { raritesPerEnvironment = value; } }

		[Category("Behaviour")]
		public DropRarity RarityRunDaily { get; set; }
		#endregion

		public MissionVariantInfo()
		{
			Environment = EnvironmentTypeFlags.All;
			VariantEffectDescription = LocID.Count;
		}

		private void NotifyPropertyChanged(string propertyName = "")
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#region ICloneable Members

		/// <summary>
		/// Requires EnumName and Stats to be non-null; either being null throws here. Stats is
		/// deep-copied and the rarity array is copied, while the other members keep what
		/// MemberwiseClone gives them.
		/// </summary>
		public object Clone()
		{
			// MemberwiseClone also copies the PropertyChanged delegate, so the copy starts with
			// the original's subscribers; the EnumName assignment below already raises the event
			// on them, with the copy as sender.
			MissionVariantInfo copy = (MissionVariantInfo)this.MemberwiseClone();

			copy.EnumName = new string(this.EnumName.ToCharArray());
			copy.Stats = (MissionVariantStats)Stats.Clone();
			copy.raritesPerEnvironment = this.raritesPerEnvironment == null ? null : (DropRarity[])this.raritesPerEnvironment.Clone();

			return copy;
		}

		#endregion
	}
}
