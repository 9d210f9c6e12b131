/*
 * Drives the app's scenes end to end through StandIn and Host. Each test resets the runtime,
 * installs the scene table, loads a scene by name and advances it, then clicks object paths and
 * reads the lines Host.Show returns. A module initializer sets the rates host before any test
 * runs. Each test instance points PERSISTENT_DATA_PATH at its own fresh temp directory, so saved
 * money and purchases start empty. Dispose fails the test if StandIn recorded any error, and only
 * then resets it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using BitcoinDealer.Example;
using Branovia.BitcoinDealer.App;
using Branovia.BitcoinDealer.App.Currencies;
using UnityEngine;
using Xunit;

namespace BitcoinDealer.Tests
{
    internal static class TestSetup
    {
        /// <summary>The rates requests go to a closed loopback port unless a test starts the rates service.</summary>
        [ModuleInitializer]
        internal static void Init()
        {
            // Runs once when the test assembly loads, before any test class is built; the value
            // pairs the rates API host name with a loopback URL in host=url form.
            Environment.SetEnvironmentVariable("WEB_REQUEST_HOSTS", "min-api.cryptocompare.com=http://127.0.0.1:9");
        }

        /// <summary>A loopback port free at the time of asking, for a rates service a test starts.</summary>
        internal static int FreePort()
        {
            // Port 0 asks the OS for any free port, and LocalEndpoint read after Start gives the
            // one it chose; Stop then releases it for the caller to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>The start's jobs: the first scene, moving between places, buying access, the video for money, purchases.</summary>
    public class StartTests : IDisposable
    {
        /// <summary>
        /// A new Guid per instance keeps each test's saves apart, since xUnit creates a fresh class
        /// instance for every test.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bd-start-" + Guid.NewGuid());

        public StartTests()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", _dir);
        }

        public void Dispose()
        {
            // The message joins every recorded error, so a failure lists all of them; the check
            // comes before the reset below.
            Assert.True(StandIn.Errors.Count == 0, string.Join("\n", StandIn.Errors));
            StandIn.Reset();
        }

        private static void Run(string scene)
        {
            // Reset comes before Install and the load, so each run starts without an earlier
            // test's scene; the 0.2 run advances the new scene before the caller inspects it.
            StandIn.Reset();
            SceneTable.Install();
            StandIn.LoadSceneNow(scene);
            StandIn.Run(0.2f);
        }

        private static void Click(string path)
        {
            // Host.Click must return an empty collection for the click to pass; the 0.2 run that
            // follows lets scene changes and dialogs appear before the next assertion.
            Assert.Empty(Host.Click(path));
            StandIn.Run(0.2f);
        }

        private static string Screen => string.Join("\n", Host.Show());

        private static void Confirm()
        {
            // Each screen line starts with an object path before the first space; Last presses the
            // positive button of the latest listed cloned dialog when several are on screen.
            Click(Host.Show().Select(l => l.Split(' ')[0]).Last(p => p.EndsWith("(Clone)/positiveButton")));
        }

        [Fact]
        public void TheHomeSceneShowsTheSavedMoneyAndASecondRunWhatTheFirstLeft()
        {
            Run("HomeScene");
            Assert.Contains("Scene/HUD/moneyText \"$0\"", Screen);
            CurrencyUtils.AddMoneyCount(2500);
            // The second Run resets and reloads, yet still shows $2500, because the data path set
            // in the constructor is unchanged.
            Application.Quit();
            Run("HomeScene");
            Assert.Equal("HomeScene", StandIn.ActiveScene.name);
            Assert.Contains("Scene/HUD/moneyText \"$2500\"", Screen);
        }

        [Fact]
        public void MovingBetweenPlacesFollowsTheButtonsTheMapAndTheBackKey()
        {
            Run("HomeScene");
            Click("Scene/pcButton");
            Assert.Equal("Computer", StandIn.ActiveScene.name);
            Host.Execute("back");
            Assert.Equal("HomeScene", StandIn.ActiveScene.name);
            Click("Scene/HUD/mapButton");
            Assert.Equal("CityScene", StandIn.ActiveScene.name);
            Assert.DoesNotContain("Scene/HUD/inventoryButton", Screen);
            // A first click on a city place leaves the scene as it is and a second one enters it,
            // so both steps are checked.
            Click("Scene/Bookmaker");
            Assert.Equal("CityScene", StandIn.ActiveScene.name);
            Click("Scene/Bookmaker");
            Assert.Equal("BetScene", StandIn.ActiveScene.name);
            Host.Execute("back");
            Assert.Equal("CityScene", StandIn.ActiveScene.name);
            Host.Execute("back");
            Assert.Equal("HomeScene", StandIn.ActiveScene.name);
            Click("Scene/HUD/moreMoneyButton");
            // With the money dialog open, back closes the dialog rather than the scene, and only
            // the next back at home requests quit.
            Host.Execute("back");
            Assert.DoesNotContain("(Clone)/positiveButton", Screen);
            Assert.False(StandIn.QuitRequested);
            Host.Execute("back");
            Assert.True(StandIn.QuitRequested);
        }

        [Fact]
        public void OfficeAccessIsBoughtOnceAndRefusedWithTooLittleMoney()
        {
            Run("CityScene");
            Click("Scene/Office");
            // Two clicks bring up the office offer, and Confirm then tries to buy it with $0.
            Click("Scene/Office");
            Confirm();
            Assert.Contains("\"Not enough money\"", Screen);
            Assert.Equal("CityScene", StandIn.ActiveScene.name);
            // 10500 ends at 500 after the purchase, so the office price traced here is 10000.
            CurrencyUtils.AddMoneyCount(10500);
            Click("Scene/Office");
            Confirm();
            Assert.Equal("Office", StandIn.ActiveScene.name);
            Assert.Equal(500, CurrencyUtils.GetMoneyCount());
            // The purchase is saved as 1 under this key; the later visit enters with no confirm
            // and keeps 500, so access is paid for once.
            Assert.Equal(1, BitcoinStaticContainer.BitcoinDataHelper.GetLong("BitcoinCommonScene_office_purchase"));
            Host.Execute("back");
            Click("Scene/Office");
            Click("Scene/Office");
            Assert.Equal("Office", StandIn.ActiveScene.name);
            Assert.Equal(500, CurrencyUtils.GetMoneyCount());
        }

        [Fact]
        public void AWatchedVideoAddsAThousandToTheCounter()
        {
            Run("HomeScene");
            Click("Scene/HUD/moreMoneyButton");
            Confirm();
            // The extra 1.5 of run time comes before the counter is read as 1000.
            StandIn.Run(1.5f);
            Assert.Equal(1000, CurrencyUtils.GetMoneyCount());
            Assert.Contains("Scene/HUD/moneyText \"$1000\"", Screen);
        }

        [Fact]
        public void APurchaseEndsInTheErrorToastAndGrantsNothing()
        {
            Run("HomeScene");
            Click("Scene/HUD/menuButton");
            // Single requires exactly one no-ad button among the menu's lines.
            Click(Host.Show().Select(l => l.Split(' ')[0]).Single(p => p.EndsWith("/noAdButton")));
            Assert.Contains("was not completed", Screen);
            Assert.False(BitcoinStaticContainer.PremFeaturesState.HasPurchase(Branovia.BitcoinDealer.App.PremShop.PremPurchase.NoAd));
        }
    }
}
