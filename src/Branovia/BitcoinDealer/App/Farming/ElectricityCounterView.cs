/*
 * Makes a meter button whose look and click depend on whether the nuclear reactor purchase is
 * owned. With the purchase, the image is opaque white and a click shows a one-button notice.
 * Without it, the image is fully transparent and a click opens the electricity dialog for this
 * counter type. The view refreshes on Start and on the purchase message.
 */
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Farming
{
	[RequireComponent(typeof(Button))]
	public class ElectricityCounterView : MonoBehaviour
	{
		[SerializeField] private ElectricityUtils.CounterType _counterType;
		
		private static readonly Color TransparentColor = new Color(0, 0, 0, 0);
		private static readonly Color NormalColor = Color.white;

		private void OnEnable()
		{
			Messenger.AddListener("MessengerKeys_nuclear_reactor_purchased", UpdateView);
		}

		private void Start()
		{
			GetComponent<Button>().onClick.AddListener(OnClick);
			
			UpdateView();
		}

		private void OnDisable()
		{
			Messenger.RemoveListener("MessengerKeys_nuclear_reactor_purchased", UpdateView);
		}

		private void UpdateView()
		{
			if (BitcoinStaticContainer.PremFeaturesState.HasPurchase(PremPurchase.NuclearReactor))
			{
				GetComponent<Image>().color = NormalColor;
			}
			else
			{
				GetComponent<Image>().color = TransparentColor;
			}
		}

		private void OnClick()
		{
			if (BitcoinStaticContainer.PremFeaturesState.HasPurchase(PremPurchase.NuclearReactor))
			{
				FindObjectOfType<BitcoinDialogContainer>().ShowOneButtonDialog(
					"NuclearReactorPurchasedDialog_title",
					"NuclearReactorPurchasedDialog_message"
				);
			}
			else
			{
				// Passing false makes the dialog closable, unlike the forced mode.
				FindObjectOfType<BitcoinDialogContainer>().ShowElectricityDialog(_counterType, false);
			}
		}
	}
}
