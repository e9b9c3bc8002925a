using System.IO;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using ParisSerializer;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// An actor's read-writer, found by its class as the content loader finds it, in the layout of
	/// a placed instance and in that of a template, each base class's fields first.
	/// </summary>
	[Collection("Game")]
	public class ActorReadWriterTests
	{
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void KamikazeReadsBackWhatItsReadWriterWroteInEachLayout(bool instances)
		{
			Kamikaze written = new Kamikaze();
			// GameObject2d (instance) and Actor2d (template)
			written.Name = "Kamikaze01";
			written.InitialPosition = new Vector3(48, 96, 0);
			written.StartActive = false;
			written.CollisionBox = new Rectangle(-6, -20, 12, 20);
			// AnimatedGameObject (template)
			written.AnimationSet = "2d\\Animations\\GameObjects\\Enemies\\Kamikaze";
			// Character
			written.BarrierEnabledAtStart = true;
			written.BarrierSize = Barrier.BarrierSizes.Small;
			written.DeathSnd.Add(new SoundItem { Snd = (SndID)12 });
			written.DeathSnd.Add(new SoundItem { Snd = (SndID)34 });
			written.DropCategory = (DropCategoryType)3;
			written.MaxHP = 45;
			// Enemy
			written.HasRespawn = false;
			written.MaxRespawn = 3;
			written.RespawnTime = 2.5f;
			written.ViewDistance = new Rectangle(-100, -50, 200, 100);
			// Kamikaze
			written.ExplosionDamage = 70f;
			written.RunSpeed = 90f;

			bool previous = ParisObject.SerializingInstances;
			ParisObject.SerializingInstances = instances;
			try
			{
				using (new ContentFolder())
				{
					BinaryReadWriter readWriter = ContextManager.GetReadWriter(typeof(Kamikaze));
					Assert.IsType<KamikazeReadWriter>(readWriter);
					MemoryStream stream = new MemoryStream();
					readWriter.Write(new BinaryWriter(stream), written);
					stream.Position = 0;
					object obj = null;
					readWriter.Read(new BinaryReader(stream), ref obj);

					Assert.Equal(stream.Length, stream.Position);
					Kamikaze read = Assert.IsType<Kamikaze>(obj);
					Assert.Equal(new[] { (SndID)12, (SndID)34 }, read.DeathSnd.ConvertAll(s => s.Snd));
					Assert.Equal(Barrier.BarrierSizes.Small, read.BarrierSize);
					Assert.Equal((DropCategoryType)3, read.DropCategory);
					Assert.Equal(45, read.MaxHP);
					Assert.Equal(3, read.MaxRespawn);
					Assert.Equal(2.5f, read.RespawnTime);
					Assert.Equal(70f, read.ExplosionDamage);
					Assert.Equal(90f, read.RunSpeed);
					// Only a placed instance keeps its name, place, start, barrier, respawn and view.
					Assert.Equal(instances ? "Kamikaze01" : null, read.Name);
					Assert.Equal(instances ? written.InitialPosition : Vector3.Zero, read.InitialPosition);
					Assert.Equal(!instances, read.StartActive);
					Assert.Equal(instances, read.BarrierEnabledAtStart);
					Assert.Equal(!instances, read.HasRespawn);
					Assert.Equal(instances ? written.ViewDistance : new Kamikaze().ViewDistance, read.ViewDistance);
					// Only a template keeps the body's box and the animation set.
					Assert.Equal(instances ? Rectangle.Empty : written.CollisionBox, read.CollisionBox);
					Assert.Equal(instances ? null : written.AnimationSet, read.AnimationSet);
				}
			}
			finally
			{
				ParisObject.SerializingInstances = previous;
			}
		}
	}
}
