// Engine stand-in: SpecialLayerType, the layers a mission can lay over a scene.
namespace Paris
{
	/// <summary>
	/// A layer of hazards or effects a scene can be asked to lay over its playfield.
	/// </summary>
	public enum SpecialLayerType
	{
		TileLayer,
		ParticleLayer,
		LaserLayer,
		SpikeLayer,
	}
}
