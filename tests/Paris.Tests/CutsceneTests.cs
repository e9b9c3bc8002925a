/*
 * Builds cutscenes in memory, writes them with CutsceneSerializer into a temporary ContentFolder,
 * and has a CutscenePlayer load them back by path. Each test then checks the loaded copy field by
 * field and ticks the player to see it play. The first test plays a fade, a caption and a wait to
 * the end. The second checks how far an eased move has taken its cast part-way through.
 */
using System;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Paris.Game.Cutscenes;
using Paris.Game.Data;
using ParisSerializer;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// A cutscene as content: written by its read-writer, loaded by the cutscene player from its
	/// path, and played through until its actions are done.
	/// </summary>
	[Collection("Game")]
	public class CutsceneTests
	{
		[Fact]
		public void CutsceneWrittenThenLoadedByItsPlayerPlaysEachActionToTheEnd()
		{
			using (ContentFolder content = new ContentFolder())
			{
				TextCutsceneCast caption = new TextCutsceneCast();
				// Actions name their cast only by this Guid, so the id must survive the round trip
				// for the caption action to find its text cast.
				caption.Id = Guid.NewGuid();
				caption.Name = "Caption";
				caption.TextColor = Color.Yellow;
				CutsceneChapter chapter = new CutsceneChapter();
				chapter.Name = "Opening";
				chapter.Actions.Add(new ScreenFadeCutsceneAction { FadeType = FadeType.Out, Duration = 0.5f, FadeColor = Color.White, IsBlocking = true });
				chapter.Actions.Add(new SetTextCutsceneAction { Cast = caption.Id, TextID = LocID.popupMapRevealDescription, Duration = 0.3f, IsBlocking = true });
				chapter.Actions.Add(new WaitCutsceneAction { Duration = 0.2f, IsBlocking = true });
				Cutscene written = new Cutscene();
				written.Chapters.Add(chapter);
				written.Casting.Add(caption);
				content.Write("Cutscenes\\Test", new CutsceneSerializer(), written);

				CutscenePlayer player = new CutscenePlayer();
				player.CutscenePath = "Cutscenes\\Test";
				player.Init();
				player.StartActive = false;
				player.Reset();

				// The player's cutscene is the one read back from the .bin file, not the written
				// object, as the NotSame check shows.
				Cutscene cutscene = player.Cutscene;
				Assert.NotSame(written, cutscene);
				Assert.Equal("Opening", cutscene.Chapters[0].Name);
				Assert.Collection(cutscene.Chapters[0].Actions,
					a => Assert.Equal(0.5f, Assert.IsType<ScreenFadeCutsceneAction>(a).Duration),
					a => Assert.Equal(LocID.popupMapRevealDescription, Assert.IsType<SetTextCutsceneAction>(a).TextID),
					a => Assert.Equal(0.2f, Assert.IsType<WaitCutsceneAction>(a).Duration));
				TextCutsceneCast cast = Assert.IsType<TextCutsceneCast>(Assert.Single(cutscene.Casting));
				Assert.Equal(caption.Id, cast.Id);
				Assert.Equal(Color.Yellow, cast.TextColor);

				player.Start();
				bool textShown = false;
				float time = 0f;
				// The blocking actions add up to 0.5 + 0.3 + 0.2 = 1 second, so the 3-second cap
				// leaves room to spare and only stops a cutscene that never ends.
				for (; time < 3f && !player.IsDone; time += 0.05f)
				{
					player.Tick(0.05f);
					// The flag is sticky because the text is gone again by the end, as the
					// LocID.Count check below shows.
					textShown |= cast.TextID == LocID.popupMapRevealDescription;
				}

				Assert.True(player.IsDone);
				Assert.True(cutscene.IsDone);
				Assert.True(time >= 1f, "The cutscene ended before its actions' time ran out.");
				Assert.Equal(FadeState.FadedIn, player.FadeFX.Fadestate);
				Assert.True(textShown);
				Assert.Equal(LocID.Count, cast.TextID);
			}
		}

		[Fact]
		public void EasingTranslateWrittenThenLoadedMovesItsCastWithItsEasing()
		{
			using (ContentFolder content = new ContentFolder())
			{
				TextCutsceneCast caption = new TextCutsceneCast();
				caption.Id = Guid.NewGuid();
				caption.Name = "Caption";
				CutsceneChapter chapter = new CutsceneChapter();
				chapter.Name = "Opening";
				chapter.Actions.Add(new EasingTranslationAction { Cast = caption.Id, Target = new Vector2(100f, 0f), Duration = 1f, EaseType = EasingType.Quadratic, IsBlocking = true });
				Cutscene written = new Cutscene();
				written.Chapters.Add(chapter);
				written.Casting.Add(caption);
				content.Write("Cutscenes\\Easing", new CutsceneSerializer(), written);

				CutscenePlayer player = new CutscenePlayer();
				player.CutscenePath = "Cutscenes\\Easing";
				player.Init();
				player.StartActive = false;
				player.Reset();

				EasingTranslationAction action = Assert.IsType<EasingTranslationAction>(Assert.Single(player.Cutscene.Chapters[0].Actions));
				Assert.Equal(EasingType.Quadratic, action.EaseType);

				// The first tick enters the playing state and starts the action, the second
				// moves the cast a quarter of the way in time: an eighth of the way in space.
				player.Start();
				// Both 0.25-second ticks are needed: per the comment above, the first only starts
				// the action.
				player.Tick(0.25f);
				player.Tick(0.25f);
				// 12.5 is 100 × 0.125, checked to three decimal places.
				Assert.Equal(12.5f, Assert.Single(player.Cutscene.Casting).Position.X, 3);
			}
		}
	}
}
