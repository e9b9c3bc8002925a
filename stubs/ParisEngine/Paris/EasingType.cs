// Engine stand-in: EasingType, how ParisMath.EaseTo goes from its start to its end.
namespace Paris
{
	/// <summary>
	/// The curve of an ease: Lerp at a constant speed, Quadratic speeding up then slowing down.
	/// </summary>
	public enum EasingType
	{
		Lerp,
		Quadratic,
	}
}
