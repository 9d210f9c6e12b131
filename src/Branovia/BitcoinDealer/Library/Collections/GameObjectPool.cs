/*
 * Pool of GameObjects cloned from one template and placed under an optional parent transform.
 */
namespace Branovia.BitcoinDealer.Library.Collections
{
	using UnityEngine;

	public class GameObjectPool : Pool<GameObject>
	{
		private readonly GameObject _gameObject;
		private readonly Transform _parentTransform;

		/// <summary>
		/// The constructors chain to the full one, defaulting to an initial capacity of 16 and a
		/// maximum of int.MaxValue.
		/// </summary>
		public GameObjectPool(GameObject gameObject, Transform parentTransform = null)
		: this(gameObject, 16, parentTransform)
		{}

		public GameObjectPool(GameObject gameObject, int initialCapacity, Transform parentTransform = null)
			: this(gameObject, initialCapacity, int.MaxValue, parentTransform)
		{ }

		public GameObjectPool(GameObject gameObject, int initialCapacity, int max, Transform parentTransform = null)
			: base(initialCapacity, max)
		{
			_gameObject = gameObject;
			_parentTransform = parentTransform;
		}

		protected override GameObject NewObject()
		{
			// Each new object is an Instantiate copy of the template, parented to the given
			// transform or placed at the scene root when none was given.
			return Object.Instantiate(_gameObject, _parentTransform);
		}

		protected virtual void Destroy(GameObject poolObject)
		{
			Object.Destroy(poolObject);
		}
	}
}
