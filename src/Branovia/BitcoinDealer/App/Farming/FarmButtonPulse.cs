/*
 * Pulses the object's x and y scale between the serialized minimum and maximum while Active is
 * set, and restores a scale of 1 when it is cleared.
 */
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Farming
{
	public class FarmButtonPulse : MonoBehaviour
	{
		[SerializeField] private float _minScale = 0.9f;
		[SerializeField] private float _maxScale = 1.1f;

		private float _midScale;
		private float _amplitude;

		private bool _active;

		private float _timer;
		private float _scale;
		
		public bool Active
		{
			get
			{
				return _active;
			}
			set
			{
				if (value)
				{
					_timer = 0;
				}
				else
				{
					transform.localScale = Vector3.one;
				}

				_active = value;
			}
		}

		private void Awake()
		{
			_amplitude = (_maxScale - _minScale) / 2;
			_midScale = _minScale + _amplitude;
		}

		private void Update()
		{
			if (_active)
			{
				_timer += Time.deltaTime;

				// sin(timer × 4π) completes two full cycles per second. With the default 0.9 and
				// 1.1, the mid scale is 1.0 and the amplitude 0.1.
				_scale = _midScale + Mathf.Sin(_timer * Mathf.PI * 4) * _amplitude;
				transform.localScale = new Vector3(_scale, _scale, 1f);
			}
		}
	}
}
