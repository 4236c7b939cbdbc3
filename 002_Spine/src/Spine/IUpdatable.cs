/*
 * A single parameterless Update method; IConstraint extends this interface.
 */
namespace Spine
{
	public interface IUpdatable
	{
		void Update();
	}
}
