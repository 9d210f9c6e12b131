/*
 * Packages a finished minigame's outcome, presents it on a result overlay, and stores per-game
 * highscores. A controller builds a GameResult and hands it to GameResultOverlay.Setup. Setup
 * picks a localized title key from the ResultType and shows the reward currency icon with the
 * balance as it stood before the reward. Two seconds later it broadcasts the currency and money
 * change messages and plays a sound if anything was earned. The overlay's buttons look up the
 * scene's GameController at click time to close or restart. GameUtils keeps one highscore per
 * GameType in DataHelper under a prefixed key.
 */
using System.Collections;
using System.Collections.Generic;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Data;
using UnityEngine;
using UnityEngine.UI;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.View;
using Branovia.BitcoinDealer.App.Currencies;

namespace Branovia.BitcoinDealer.App.MiniGames
{
    /// <summary>
    /// Outcome of one round, fixed at construction; the reward count is held in an ObusfactedLong
    /// and read back through its Value on each get.
    /// </summary>
    public class GameResult
    {
        private readonly ResultType _resultType;
        private readonly long _score;
        private readonly Currency _rewardCurrency;
        private readonly ObusfactedLong _rewardCurrencyCount;

        public GameResult(ResultType resultType, long score, Currency rewardCurrency, long rewardCurrencyCount)
        {
            _resultType = resultType;
            _score = score;
            _rewardCurrency = rewardCurrency;
            _rewardCurrencyCount = new ObusfactedLong(rewardCurrencyCount);
        }

        public ResultType ResultType
        {
            get { return _resultType; }
        }

        public long Score
        {
            get { return _score; }
        }

        public Currency RewardCurrency
        {
            get { return _rewardCurrency; }
        }

        public long RewardCurrencyCount
        {
            get { return _rewardCurrencyCount.Value; }
        }
    }

    public class GameResultOverlay : MonoBehaviour
    {
        [SerializeField]
        private Button _closeGameButton;
        [SerializeField]
        private Button _restartGameButton;
        [SerializeField]
        private LocalizedText _titleText;
        [SerializeField]
        private Image _currencyIcon;
        [SerializeField]
        private CounterText _currencyBalanceText;

        private GameResult _result;

        /// <summary>
        /// The listeners resolve the GameController when clicked rather than caching it, so they
        /// reach whichever controller FindObjectOfType returns at that moment.
        /// </summary>
        protected virtual void Start()
        {
            _closeGameButton.onClick.AddListener(() =>
                                                 {
                                                     FindObjectOfType<GameController>().CloseGame();
                                                 });
            _restartGameButton.onClick.AddListener(() =>
                                                   {
                                                       FindObjectOfType<GameController>().RestartGame();
                                                   });
        }

        public virtual void Setup(GameType gameType, GameResult result)
        {
            // Cancels a reward effect still pending from an earlier Setup, so its broadcasts and
            // sound don't fire against the new result.
            StopAllCoroutines();

            _result = result;

            string title;
            switch (result.ResultType)
            {
                case ResultType.Win:
                    title = "Minigames_result_win";
                    break;
                case ResultType.Draw:
                    title = "Minigames_result_draw";
                    break;
                case ResultType.Loose:
                    title = "Minigames_result_loose";
                    break;
                case ResultType.ScoredEnd:
                    title = "Minigames_result_end";
                    break;
                default:
                    title = string.Empty;
                    break;
            }

            _titleText.SetText(title);
            _currencyIcon.sprite = FindObjectOfType<CurrencySpritesContainer>().GetBigCurrencySprite(result.RewardCurrency);
            // Shows the balance as it was before this reward: the current count minus the reward,
            // so 1500 held with a reward of 100 shows 1400 until the delayed broadcasts.
            _currencyBalanceText.SetRealValue(CurrencyUtils.GetCurrencyCount(result.RewardCurrency) - result.RewardCurrencyCount, false);

            StartCoroutine(ShowApplyRewardEffect());
        }

        private IEnumerator ShowApplyRewardEffect()
        {
            yield return new WaitForSeconds(2f);
            Messenger.Broadcast("MessengerKeys_currency_count_changed");
            Messenger.Broadcast("MessengerKeys_money_count_changed");

            // No sound for a zero reward, such as a tic-tac-toe draw or loss, or a Dot round
            // ending on zero points.
            if (_result.RewardCurrencyCount > 0)
            {
                StaticContainer.SoundPlayer.PlaySound("19_money_get", 1f);
            }
        }

        /// <summary>
        /// Sends the money change message on disable too, so it still goes out when the overlay is
        /// hidden before the delayed broadcast.
        /// </summary>
        private void OnDisable()
        {
            Messenger.Broadcast("MessengerKeys_money_count_changed");
        }

        public GameResult Result
        {
            get { return _result; }
            set { _result = value; }
        }
    }

    public static class GameUtils
    {
        private const string HighscorePrefPrefix = "GameUtils_hightscore_";

        /// <summary>
        /// The key joins the prefix with the enum's name, giving one stored value per GameType.
        /// </summary>
        public static long GetHighscore(GameType gameType)
        {
            return StaticContainer.DataHelper.GetLong(HighscorePrefPrefix + gameType);
        }

        public static void SetHighscoreIfNeed(GameType gameType, long score)
        {
            // Only a strictly higher score is written; a tie leaves the stored value untouched.
            if (score > GetHighscore(gameType))
            {
                StaticContainer.DataHelper.SetLong(HighscorePrefPrefix + gameType, score);
            }
        }
    }
}
