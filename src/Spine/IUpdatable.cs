/*
 * Minimal contract for any object that has a parameterless Update method.
 */
namespace Spine {
	public interface IUpdatable {
		void Update();
	}
}
