/*
 * Checks the rules of single components without loading any scene. Each test builds a bare
 * GameObject, adds the real component and calls it directly. Private fields are set or read
 * through Set and Get.
 */
using Host;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Rules that need no scene, through the real components on the engine stand-in.</summary>
    public class RuleTests : GameTest
    {
        [Fact]
        public void CoinTargetFollowsTheCurveAfterLevelUps()
        {
            var coins = new GameObject("Coins").AddComponent<PlayerCoinManager>();
            // 100000 coins are enough for ten level-ups in a row. The targets recorded after
            // reaching levels 2, 5 and 11 are 8, 39 and 114.
            coins.AddCoins(100000);
            var targets = new System.Collections.Generic.Dictionary<int, int>();
            for (int level = 2; level <= 11; level++)
            {
                Assert.True(coins.LevelPlayerWithCoins());
                targets[level] = coins.GetCoinsForNextlevel();
            }
            Assert.Equal(8, targets[2]);
            Assert.Equal(39, targets[5]);
            Assert.Equal(114, targets[11]);
        }

        [Fact]
        public void LevelUpWithoutEnoughCoinsChangesNothing()
        {
            var coins = new GameObject("Coins").AddComponent<PlayerCoinManager>();
            // Nine coins is one short of the 10 needed at level 1, so the level-up fails and
            // neither the coins nor the target change.
            coins.AddCoins(9);
            Assert.False(coins.LevelPlayerWithCoins());
            Assert.Equal(9, coins.GetCurrentCoins());
            Assert.Equal(10, coins.GetCoinsForNextlevel());
        }

        [Theory]
        [InlineData(999, "Coins: 999")]
        [InlineData(1234, "Coins: 1.23K")]
        [InlineData(12345, "Coins: 12.3K")]
        [InlineData(123456, "Coins: 123K")]
        [InlineData(1234567, "Coins: 1.23M")]
        public void CoinTextIsCompactFromAThousand(int count, string expected)
        {
            // Counts below 1000 print in full. From 1000 up, the count shows three significant
            // digits with K or M, so 1234 gives 1.23K, 12345 gives 12.3K and 1234567 gives 1.23M.
            var text = new GameObject("CoinText").AddComponent<TextMeshProUGUI>();
            var ui = new GameObject("UI").AddComponent<UI_Manager>().Set("_coinCountText", text);
            ui.UpdateCoinUI(count);
            Assert.Equal(expected, text.text);
        }

        [Fact]
        public void HealthIsClampedBetweenZeroAndMaximum()
        {
            var health = new GameObject("Player").AddComponent<PlayerScr_HealthController>();
            // After the reset, 30 damage leaves 70. Passing false adds health instead, capped at
            // 100, and damage of 120 stops at 0.
            health.Resethealth();
            health.ChangeHealth(30);
            Assert.Equal(70f, health.Get("_currentHealth"));
            health.ChangeHealth(500, false);
            Assert.Equal(100f, health.Get("_currentHealth"));
            health.ChangeHealth(120);
            Assert.Equal(0f, health.Get("_currentHealth"));
        }
    }
}
