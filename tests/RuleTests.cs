/*
 * Fixes the rules that the job tests depend on: gauge grade bands and their scores, the gauge's
 * swing between 0 and 1, rarity under a seed, a missed bite, the book's handling of duplicates and
 * its saving, CSV parsing, scene stacking, the catch count and ignored commands. It inherits Play,
 * so each test starts from a cleared save, a fresh start and seed 0.
 */
using System.Linq;
using CFW;
using Example;
using GGJ2019;
using GGJ2019.Scenes.Ending;
using GGJ2019.Services;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules that the jobs rest on.
    /// </summary>
    public class RuleTests : Play
    {
        [Theory]
        [InlineData(0.751f, "Normal")]
        [InlineData(0.75f, "Good")]
        [InlineData(0.249f, "Normal")]
        [InlineData(0.25f, "Good")]
        [InlineData(0.601f, "Good")]
        [InlineData(0.599f, "Great")]
        [InlineData(0.399f, "Good")]
        [InlineData(0.401f, "Great")]
        [InlineData(0.526f, "Great")]
        [InlineData(0.525f, "Perfect")]
        [InlineData(0.474f, "Great")]
        [InlineData(0.476f, "Perfect")]
        public void GradeBands(float gauge, string grade)
        {
            // Each pair of values sits just inside and just outside a band edge. Perfect includes
            // 0.525, Good includes both 0.25 and 0.75, and Great holds 0.401 to 0.599, so the
            // bands nest around 0.5.
            Assert.Contains($"<camera>  {grade}  gauge", Release(gauge));
        }

        [Fact]
        public void GaugeSwingsBetweenZeroAndOne()
        {
            var gauge = Program.Shown<UnityEngine.UI.Slider>().Single();
            // Presses down, then waits 0.1 s 49 times, about 5 s in all, reading the slider after
            // each command. The gauge must pass 0.99 and, after sample 30, drop below 0.01, so it
            // swings back down instead of stopping at 1.
            var values = Enumerable.Range(0, 50).Select(i => Do(i == 0 ? "down" : "wait 0.1")).Select(i => gauge.value).ToList();
            Assert.All(values, i => Assert.InRange(i, 0f, 1f));
            Assert.True(values.Max() > 0.99f && values.Skip(30).Min() < 0.01f);
        }

        [Theory]
        [InlineData(0.9f, 5)]
        [InlineData(0.3f, 30)]
        [InlineData(0.45f, 75)]
        [InlineData(0.5f, 100)]
        public void ScoreByGrade(float gauge, int score)
        {
            // The gauges 0.9, 0.3, 0.45 and 0.5 grade Normal, Good, Great and Perfect, which score
            // 5, 30, 75 and 100.
            Catch(gauge);
            Assert.Equal(score, Score);
        }

        [Fact]
        public void RarityComesFromTheGradesRates()
        {
            // With seed 3, fifteen Normal catches give fish of rarity 1 and 2 and no other rarity.
            UnityEngine.Random.InitState(3);
            for (var i = 0; i < 15; i++)
            {
                Catch();
            }
            var rarities = SaveService.Instance.SaveData.FishIds.Select(i => DataProvider.Instance.GetFish(i).Rarity);
            Assert.Equal(new[] { 1, 2 }, rarities.Distinct().OrderBy(i => i));
        }

        [Fact]
        public void MissedBiteHidesAndPullsTheFloat()
        {
            Bite(0.9f);
            // The bite is left unreeled for 1.1 s, after which it is missed: no marker or button
            // remains and no fish object is made.
            var screen = Do("wait 1.1");
            Assert.DoesNotContain("<reel>", screen);
            Assert.DoesNotContain("<!>", screen);
            Assert.True(FloatVelocity.z < 0f);
            Assert.StartsWith("nothing shown", Do("reel"));
            Assert.Equal(0, Fishes);
        }

        [Fact]
        public void BookKeepsEachIdOnceAndSavesIt()
        {
            // A repeated id is kept once, in the order of first adding, and the list reaches the
            // prefs file without an explicit save call.
            BookService.Instance.Add(2);
            BookService.Instance.Add(2);
            BookService.Instance.Add(3);
            Restart();
            Assert.Equal(new[] { 2, 3 }, SaveService.Instance.SaveData.FishIds);
        }

        [Fact]
        public void CsvRowsAreKeyedByTheHeader()
        {
            // Both CRLF and LF end a row and the blank line is skipped, which leaves two rows
            // keyed by the header names, with values as strings.
            var rows = new CSVReader().Read("fish_id,name\r\n7,Eel\r\n\r\n8,Cod\n");
            Assert.Equal(2, rows.Count);
            Assert.Equal("Eel", rows[0]["name"]);
            Assert.Equal("8", rows[1]["fish_id"]);
        }

        [Fact]
        public void SceneServiceMovesAddsAndRemoves()
        {
            // The book's scene is added alongside Bootstrap and Game, making three. Move then
            // leaves only Bootstrap and Ending, and skip removes Ending.
            Assert.Contains("[Book]", Do("menu"));
            Assert.Equal(3, UnityEngine.SceneManagement.SceneManager.sceneCount);
            SceneService.Instance.Move(new Ending.Context());
            Assert.Equal("[Bootstrap] \n[Ending] Staff roll  <skip>", Program.Screen());
            Assert.Equal("[Bootstrap] ", Do("skip"));
        }

        [Fact]
        public void CountIsOfLiveFishOnly()
        {
            Do("easy");
            Catch();
            // The counter reads 0 right after the reel and 1 once 5 s have passed.
            Assert.Contains("1/10", Do("wait 5"));
        }

        [Fact]
        public void HarmlessMistakesAreIgnored()
        {
            // A reel with no button only reports nothing shown, and SetBgm(2) outside fever leaves
            // bgm1 playing.
            Assert.StartsWith("nothing shown", Do("reel"));
            BgmController.Instance.SetBgm(2);
            Assert.Contains("bgm bgm1", Program.Screen());
        }
    }
}
