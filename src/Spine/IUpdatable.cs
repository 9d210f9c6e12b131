/*
 * Single Update method; IConstraint extends it and adds an Order.
 */
namespace Spine {
	/// <summary>Interface implemented by all objects that can be posed with inverse kinematics.</summary>
	public interface IUpdatable {
		void Update();
	}
}
