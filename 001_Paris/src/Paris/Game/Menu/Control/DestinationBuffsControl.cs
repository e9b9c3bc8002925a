/*
 * Shows the mission variants currently in effect: one wrapped text block of their effect
 * descriptions joined by " / ", with a row of their icons below it, centred on Position2D. When
 * there are no variants and ShowNoVariants is set, it shows the localised "nothing" text instead.
 * SetVariantAmounts turns per-variant counts into the activeVariants index list and regenerates
 * wrappedVariantStrings. Render, GetVariantAreaWidth and GetTextCenterTopOffset all read those two
 * lists. Init loads the icon animation data that the icon-width and drawing code depends on, so it
 * must run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;

namespace Paris.Game.Menu.Control
{
	public class DestinationBuffsControl : MenuObject
	{
		public bool ShowNoVariants
		{
			get;
			set;
		}

		[Category("Instance")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		[Description("If this control uses a condensed view (used by pause menu).")]
		public bool CondensedView { get; set; }

		public override void Init()
		{
			base.Init();

			ContextManager ctxMnr = ContextManager.Singleton;
			// Each icon is frame 0 of the animation whose index is the variant's Icon value.
			variantAnimationData = ctxMnr.LoadContent<AnimatedObject2dData>(@"2d\Animations\Menu\MissionVariant\Missionvariant");

			if (variantAnimationData != null && variantAnimationData.AnimationList.Count > 0)
			{
				variantAnimationData.LoadTextures(@"2d\Animations\Menu\MissionVariant\");
			}

			if (ctxMnr.EditorMode)
			{
				// Sample variant indices so the editor has text and icons to lay out.
				activeVariants = new List<int>() { 9, 0, 11, 32, 21, 33 };
				GenerateWrappedVariantStrings();
			}

			ShowNoVariants = true;
		}

		/// <summary>
		/// amounts[i] is the count for MissionVariants[i], and each index is added once per unit of
		/// count. For example, {0, 2, 1} with nothing hidden gives [1, 1, 2]. Hidden variants are
		/// skipped. A null array leaves the list empty, which makes Render fall back to the
		/// "nothing" text.
		/// </summary>
		public void SetVariantAmounts(int[] amounts)
		{
			var variants = GameInfo.Singleton.MissionVariants;

			activeVariants.Clear();

			if(amounts != null)
			{
				for (int i = 0; i < amounts.Length; ++i)
				{
					if (!variants[i].IsHiddenVariant)
					{
						int variantCount = amounts[i];

						for (int j = 0; j < variantCount; ++j)
						{
							activeVariants.Add(i);
						}
					}
				}
			}

			GenerateWrappedVariantStrings();
		}

		/// <summary>
		/// Sums each active icon's frame-0 width plus its X draw offset. Repeated variants count
		/// once per repeat, and an empty list gives 0. Render adds the SPACING gaps on top of this
		/// value.
		/// </summary>
		public int GetVariantAreaWidth()
		{
			var variants = GameInfo.Singleton.MissionVariants;

			int totalWidth = 0;
			foreach (int variant in activeVariants)
			{
				AnimatedObject2dData.Frame frame = variantAnimationData.AnimationList[(int)variants[variant].Icon].frame[0];
				int iconWidth = (int)frame.rect.Width;

				totalWidth += iconWidth + (int)frame.pos.X;
			}

			return totalWidth;
		}

		public override Rectangle GetSelectionZone()
		{
			int variantWidth = GetVariantAreaWidth();
			// Offsetting by Position2D minus TEXT_OFFSET places the 32-pixel-tall zone 6 pixels
			// below the position.
			return ParisMath.OffsetExt(new Rectangle(-variantWidth / 2, 0, variantWidth, 32), Position2D - TEXT_OFFSET);
		}

		public override void RenderEditor()
		{
			base.RenderEditor();

			if (Selected)
			{
				Renderer.Singleton.DrawRectangle(new Rectangle((int)Position2D.X, (int)Position2D.Y - (32), 1, 64), Color.Cyan);
			}
		}

		/// <summary>
		/// Japanese returns the plain offset. Otherwise the condensed view moves the text down by
		/// one line height (measured from the "nothing" string) per line. That is max(1, wrapped
		/// lines - 1) lines with variants, so 3 wrapped lines move it 2 lines, or 1 line with none.
		/// </summary>
		public Vector2 GetTextCenterTopOffset()
		{
			if (LocManager.Singleton.CurrentLanguage == (int)Language.Japanese)
			{
				return TEXT_OFFSET;
			}

			string titleTxt = LocManager.Singleton.GetString((int)LocID.variantNothing);
			Vector2 textSize = Renderer.Singleton.MeasureString((int)FontData.FontType.SharpKnifeSlim, titleTxt);
			float yoff = textSize.Y;

			int line = (activeVariants.Count > 0) ? Math.Max(1, wrappedVariantStrings.Count - 1) : 1;
			return TEXT_OFFSET + new Vector2(0.0f, (CondensedView) ? (yoff * line) : 0.0f);
		}

		/// <summary>
		/// Rebuilds the text from scratch, reusing builder and the list, and wraps it to at most
		/// MAX_WIDTH (300) pixels per line. It must be called whenever activeVariants changes, or
		/// Render shows stale lines.
		/// </summary>
		public void GenerateWrappedVariantStrings()
		{
			var variants = GameInfo.Singleton.MissionVariants;

			// pastFirst becomes true after the first entry, so " / " is only
			// placed between descriptions.
			bool pastFirst = false;
			builder.Clear();
			wrappedVariantStrings.Clear();

			foreach (int variant in activeVariants)
			{
				if (pastFirst)
				{
					builder.Append(" / ");
				}
				builder.Append(LocManager.Singleton.GetString((int)variants[variant].VariantEffectDescription));
				pastFirst = true;
			}

			Renderer.Singleton.WrapString((int)fontType, builder.ToString(), 0, MAX_WIDTH, wrappedVariantStrings);
		}

		public override void Render()
		{
			base.Render();

			Renderer renderer = Renderer.Singleton;

			if (activeVariants.Count > 0)
			{
				var variants = GameInfo.Singleton.MissionVariants;

				float textWidth = 0.0f;
				// Starts at 10 as a minimum line step. The widest line sets the shared left edge,
				// so every line starts at the same X.
				float textHeight = 10.0f;

				foreach (string text in wrappedVariantStrings)
				{
					Vector2 textSize = renderer.MeasureString((int)fontType, text);
					textWidth = Math.Max(textSize.X, textWidth);
					textHeight = Math.Max(textHeight, textSize.Y);
				}

				Vector2 textOffset = Position2D - (textWidth / 2.0f) * Vector2.UnitX + GetTextCenterTopOffset();

				if (LocManager.Singleton.CurrentLanguage == (int)Language.Japanese)
				{
					textHeight += 2.0f; // Hardcoded fix for Japanese fonts (they're too scaled off to feel right)
				}

				foreach (string text in wrappedVariantStrings)
				{
					renderer.DrawTextDropShadow((int)fontType, textOffset, Vector2.UnitY, text, FlinthookColors.DarkTealGrey, Color.Transparent, Color.Black);
					textOffset.Y += textHeight;
				}

				if (LocManager.Singleton.CurrentLanguage == (int)Language.Japanese)
				{
					textHeight -= 2.0f; // Remove hardcoded Japanese text offset
				}

				// Centres the icon row: it shifts left by half of (area width + (n - 1) *
				// SPACING). For 3 icons totalling 48 pixels, that is 24 + 2 = 26. It sits below
				// the text by textHeight per wrapped line (at least 1), plus TEXT_OFFSET and 4
				// pixels.
				Vector2 varStart = Position2D - ((GetVariantAreaWidth() / 2) + ((activeVariants.Count > 1) ? (((activeVariants.Count - 1) * SPACING) / 2) : 0)) * Vector2.UnitX + (textHeight * Math.Max(1, wrappedVariantStrings.Count - 1) * Vector2.UnitY) + TEXT_OFFSET + new Vector2(0.0f, (4.0f));
				foreach (int variant in activeVariants)
				{
					int frameIndex = (int)variants[variant].Icon;
					AnimatedObject2dData.Frame frame = variantAnimationData.AnimationList[(int)variants[variant].Icon].frame[0];
					int iconWidth = (int)frame.rect.Width;
					
					// Each icon is drawn in black one pixel lower, then in white at its spot,
					// giving a drop shadow.
					variantAnimationData.Render(varStart + Vector2.UnitY, frameIndex, 0, 0, false, false, 0f, 0f, 1.0f, Color.Black, null);
					variantAnimationData.Render(varStart, frameIndex, 0, 0, false, false, 0f, 0f, 1.0f, Color.White, null);

					if (ContextManager.Singleton.EditorMode && Selected)
					{
						renderer.DrawRectangle(new Rectangle((int)varStart.X, (int)varStart.Y, iconWidth, 16).OffsetExt(frame.pos), Color.Red);
					}
					// Advances by the same width plus X offset summed in GetVariantAreaWidth, plus
					// the gap.
					varStart.X = (varStart.X + iconWidth + frame.pos.X + SPACING);
				}
			}
			else if(ShowNoVariants)
			{
				string noVariantText = LocManager.Singleton.GetString((int)LocID.variantNothing);

				int noVariantWidth = (int)renderer.MeasureString((int)FontData.FontType.SharpKnifeSlim, noVariantText).X;
				Vector2 noVariantTextOffset = Position2D - (noVariantWidth / 2) * Vector2.UnitX + GetTextCenterTopOffset();
				renderer.DrawTextDropShadow((int)FontData.FontType.SharpKnifeSlim, noVariantTextOffset, Vector2.UnitY, noVariantText, FlinthookColors.DarkTealGrey, Color.Transparent, Color.Black);
			}
		}

		private static readonly Vector2 TEXT_OFFSET = new Vector2(0, -6.0f);
		private const int SPACING = 2;
		private const int MAX_WIDTH = 300;

		private AnimatedObject2dData variantAnimationData;
		private List<Texture2D> buffIcons = new List<Texture2D>();
		private List<int> activeVariants = new List<int>();
		private StringBuilder builder = new StringBuilder();
		private List<string> wrappedVariantStrings = new List<string>();
		private FontData.FontType fontType = FontData.FontType.SharpKnifeSlim;
	}
}
