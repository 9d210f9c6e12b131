namespace Spine {
	/// <summary>
	/// An interface for skeleton constraints. A constraint determines the pose of a constrained bone or transform constraint
	/// based on the pose of target bones or transform constraints. This allows constraints to be applied in a specific ordering.
	/// </summary>
	public interface IConstraint : IUpdatable {
		/// <returns>The constraint's update order determined at runtime.</returns>
		int Order { get; }
	}
}
