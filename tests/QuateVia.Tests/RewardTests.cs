using System.Linq;
using QuateVia.ingame;
using TMPro;
using UnityEngine;
using Xunit;
using static QuateVia.Tests.SoundTests;

namespace QuateVia.Tests
{
    public class RewardTests : EngineTest
    {
        [Fact]
        public void LevelSummaryShowsStarsTextCoinsPercentageAndFailReason()
        {
            var gradient = new Gradient();
            gradient.SetKeys(new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.green, 1) }, new[] { new GradientAlphaKey(1, 0) });
            GameObject[] stars = null;
            LevelSummary summary = Host.Build<LevelSummary>(configure: s =>
            {
                Field<TMP_Text>(s, "passedText").gameObject.AddComponent<Animation>();
                Field<GameObject>(s, "coinsHolder").AddComponent<Animation>();
                typeof(LevelSummary).GetField("percentageGradient", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(s, gradient);
                StarsAnim anim = Field<StarsAnim>(s, "starsAnim");
                stars = Enumerable.Range(0, 3).Select(i =>
                {
                    var slot = new GameObject("Slot" + i, typeof(Animation));
                    slot.transform.SetParent(anim.transform);
                    return Host.Build<Dissolve>("Star", slot.transform).gameObject;
                }).ToArray();
                typeof(StarsAnim).GetField("stars", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(anim, stars);
            });
            TMP_Text passed = Field<TMP_Text>(summary, "passedText"), coins = Field<TMP_Text>(summary, "coinsText");
            TMP_Text percentage = Field<TMP_Text>(summary, "percentageText"), reason = Field<TMP_Text>(summary, "failReason");

            summary.ShowReward(2, 3, new LevelResultStats { levelPassed = true, rewardCoins = 40, correctPercentage = 75 });
            Assert.Equal("Level passed!", passed.text);
            Assert.Equal("75%", percentage.text);
            Assert.Equal(gradient.Evaluate(0.5f), percentage.color);
            Assert.False(reason.gameObject.activeSelf);
            Host.Run(0.75f);
            Assert.InRange(int.Parse(coins.text), 15, 25);
            Assert.True(stars[2].GetComponent<Dissolve>().dissolving);
            Assert.False(stars[0].GetComponent<Dissolve>().dissolving);
            Host.Run(1);
            Assert.Equal("40", coins.text);
            Assert.Equal(new[] { 1, 1, 0 }, stars.Select(s => s.transform.parent.GetComponent<Animation>().playCount));
            Host.Run(2);
            Assert.False(stars[2].GetComponent<Dissolve>().dissolving);

            summary.ShowReward(0, 3, new LevelResultStats { levelPassed = false, correctPercentage = float.NaN, failReason = "Too many mistakes" });
            Assert.Equal("Level failed", passed.text);
            Assert.Equal("0%", percentage.text);
            Assert.Equal(Color.red, percentage.color);
            Assert.True(reason.gameObject.activeSelf);
            Assert.Equal("Too many mistakes", reason.text);
            Assert.Equal("0", coins.text);

            summary.ShowReward(0, 3, new LevelResultStats { levelPassed = true, correctPercentage = 40 });
            Assert.Equal("Level passed, but played badly", passed.text);
            Assert.False(reason.gameObject.activeSelf);
        }
    }
}
