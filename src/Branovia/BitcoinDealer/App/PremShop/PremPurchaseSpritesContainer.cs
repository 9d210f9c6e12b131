/*
 * Returns the sprite whose index equals the purchase's enum value, so the array must follow enum
 * order.
 */
using UnityEngine;

namespace Branovia.BitcoinDealer.App.PremShop {
	public class PremPurchaseSpritesContainer : MonoBehaviour {
		[SerializeField, Tooltip("Order by PremPurchase enum")] private Sprite[] _sprites;

		public Sprite GetSprite(PremPurchase premPurchase) {
			return _sprites[(int) premPurchase];
		}
	}
}
