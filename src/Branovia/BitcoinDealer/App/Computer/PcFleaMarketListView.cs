/*
 * Shows one flea market product row and raises its price over time. Setup caches the product, its
 * farm and a completion callback, renders the text, shows the stored price, and runs a first price
 * update. UpdateView switches between a countdown and the complete button, depending on whether
 * the sale period has ended. Update adds up frame time in ticks; once the total passes a random
 * interval, it recomputes the price by linear interpolation from start price to result price,
 * saves the product and shows the increase next to the price.
 */
using System.Collections;
using System.Collections.Generic;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.FleaMarket;
using Branovia.BitcoinDealer.Library.Collections;
using Branovia.BitcoinDealer.Library.Data;
using Branovia.BitcoinDealer.Library.Utils;
using Branovia.BitcoinDealer.Library.View;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Computer
{
	public class PcFleaMarketListView : MonoBehaviour
	{
		public delegate void CompleteClickHandler(PcFleaMarketListView view, FleaMarketProduct product, InventoryFarm farm);
		
		[SerializeField] private Image _farmIcon;

		[SerializeField] private LocalizedText _titleText;
		[SerializeField] private LocalizedText _descriptionText;
		[SerializeField] private LocalizedText _priceText;

		[SerializeField] private Text _priceUpText;
		[SerializeField] private Image _priceUpIcon;
		
		[SerializeField] private CountdownTimer _timer;

		[SerializeField] private Button _completeButton;

		private FarmSpritesContainer _spritesContainer;
		
		
		private FleaMarketProduct _product;
		private InventoryFarm _farm;
		
		private ObusfactedLong _startPrice;
		private ObusfactedLong _duration;
		private ObusfactedLong _resultPrice;

		private long _lastUpTime;
		/// <summary>
		/// Serves both as the frame-time threshold in Update and as the least elapsed sale time
		/// UpPrice needs. It starts at 150000000 ticks, which is 15 seconds, and UpPrice draws a
		/// new value after each update.
		/// </summary>
		private long _minUpdateInterval = 150000000;
		
		private CompleteClickHandler _onCompleteClickedClicked;
		
		private float _initIconUpY;

		private void Awake()
		{
			_timer.OnCountdownEnd += OnCountdownEnd;
		}

		private void Start()
		{
			_completeButton.onClick.AddListener(() =>
			{
				_onCompleteClickedClicked(this, _product, _farm);
			});

			_initIconUpY = _priceUpIcon.transform.localPosition.y;
		}
		
		private void OnCountdownEnd()
		{
			UpdateView();
		}

		private void Update()
		{
			// Frame seconds are turned into ticks so the total can be compared with the tick-based
			// interval.
			_lastUpTime += (long)(Time.deltaTime * System.TimeSpan.TicksPerSecond);

			if (_lastUpTime > _minUpdateInterval)
			{
				_lastUpTime = 0;
				
				UpPrice();
			}
		}

		public void Setup(FarmSpritesContainer spritesContainer, FleaMarketProduct product, InventoryFarm farm, CompleteClickHandler onCompleteClicked)
		{
			_spritesContainer = spritesContainer;
			_product = product;
			_farm = farm;
			_onCompleteClickedClicked = onCompleteClicked;
			
			_startPrice = new ObusfactedLong(FleaMarketUtils.GetStartPrice(farm));
			
			_resultPrice = new ObusfactedLong(_product.GetResultPrice());
			_duration = new ObusfactedLong(_product.GetDuration());

			UpdateView();
			
			UpdatePrice(_product.Price, 0);
			
			UpPrice();
		}

		private void UpdateView()
		{
			FarmTypeItem farmTypeItem = FarmTypeItem.Items[_farm.FarmType];
			
			_farmIcon.sprite = _spritesContainer.GetFarmSprite(farmTypeItem.Type, FarmViewSide.Bot);
			
			if (_farm.IsNormalDuration())
			{
				_titleText.SetMultiText("\n", farmTypeItem.NameKey, "Farm_description_normal_duration_text");
			}
			else
			{
				_titleText.SetMultiText("\n", farmTypeItem.NameKey, "Farm_description_low_duration_text");
			}
			
			_descriptionText.SetMultiText(" ",
				new Tuple<string, object[]>("Farm_description", new object[0]),
				new Tuple<string, object[]>("Farm_description_extraction_money", new object[] { InventoryUtils.GetApproximateMinePerHour(farmTypeItem) }));

			long time = System.DateTime.UtcNow.Ticks;
			
			// While start plus duration still lies ahead, the countdown runs and the complete
			// button stays hidden; when the countdown ends, OnCountdownEnd calls back here to hide
			// the timer and show the button.
			if (_product.StartTime + _product.GetUncheckedDuration() > time)
			{
				_timer.gameObject.SetActive(true);
				_timer.StartCountdown(_product.StartTime, _product.GetUncheckedDuration());
				
				_completeButton.gameObject.SetActive(false);
			}
			else
			{
				_timer.gameObject.SetActive(false);
				_timer.StopCountdown();
				
				_completeButton.gameObject.SetActive(true);
			}
		}
		
		public void UpPrice()
		{
			long time = System.DateTime.UtcNow.Ticks;
			// Elapsed time is capped at the duration, so once the sale period ends the price stops
			// at the result price.
			long progressDuration = MathA.Min(time -  _product.GetStartTime(), _product.GetDuration());

			if (progressDuration > _minUpdateInterval)
			{
				// This is linear interpolation: for example, a start of 1000, a result of 3000 and
				// half the duration elapsed give 1000 + 2000 * 0.5 = 2000.
				long newPrice = (long)(_startPrice.Value + (_resultPrice.Value - _startPrice.Value) * ((double)progressDuration / _duration.Value));
				// The increase is measured against the price saved before this update, so the
				// label shows only the latest step.
				long upValue = newPrice - _product.GetPrice();
				
				_product.SetPrice(newPrice);
				UpdatePrice(newPrice, upValue);
				
				_product.SetPriceUpdateTime(time);
				BitcoinStaticContainer.BitcoinDataHelper.Save(_product);

				// Integer Random.Range leaves out its upper bound, so the next interval is 5 to 19
				// seconds in ticks.
				_minUpdateInterval = Random.Range(5, 20) * 10000000L;
			}
		}
		
		private void UpdatePrice(long price, long upValue)
		{
			_priceText.SetText("money_format", price);

			if (upValue > 0)
			{
				_priceUpText.gameObject.SetActive(true);
				_priceUpText.text = upValue.ToString();
				_priceUpIcon.gameObject.SetActive(true);
			}
			else
			{
				_priceUpText.gameObject.SetActive(false);
				_priceUpIcon.gameObject.SetActive(false);
			}

			// Positioning waits until the end of the frame so the new price text is laid out
			// before its width is read.
			StartCoroutine(UpdateIconUpPosition());
		}

		private IEnumerator UpdateIconUpPosition()
		{
			yield return new WaitForEndOfFrame();
			float textWidth = _priceText.GetComponent<Text>().GetOneLineTextWidth();
			float sizeDeltaX = _priceText.GetComponent<RectTransform>().sizeDelta.x;

			// Half of the smaller of the rendered text width and the box width gives the icon's x
			// offset, and the increase text is then placed just past the icon's scaled width.
			float x = Mathf.Min(textWidth, sizeDeltaX) / 2;
		
			RectTransform priceRt = _priceUpIcon.GetComponent<RectTransform>();
			priceRt.anchoredPosition = new Vector3(x, _initIconUpY);

			_priceUpText.GetComponent<RectTransform>().anchoredPosition = new Vector3(x + priceRt.sizeDelta.x * priceRt.localScale.x, _initIconUpY);
		}
	}
}
