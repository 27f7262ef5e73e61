/*
 * Plays the game end to end through text commands, with one xUnit test per job. The Play base
 * constructor points PlayerPrefs at a file beside the test binaries, clears it, starts the program
 * and seeds Unity's random generator, so each test begins from an empty save and a fixed random
 * sequence. The helpers build on one another: Catch calls Bite, Bite calls Release, and Release
 * calls Do, which sends commands and returns the screen text. Restart reloads the same prefs file
 * without clearing it, so saved data can be checked across a start.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CFW;
using Example;
using GGJ2019;
using GGJ2019.Scenes.Ending;
using GGJ2019.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game through example/ on the tests' own PlayerPrefs file, and plays it as a
    /// player types.
    /// </summary>
    public abstract class Play
    {
        private static readonly string prefs = Path.Combine(AppContext.BaseDirectory, "test-prefs.json");

        protected Play()
        {
            // The path is set before DeleteAll so the clear empties the test file, and before
            // Start so the start loads that emptied save.
            PlayerPrefs.path = prefs;
            PlayerPrefs.DeleteAll();
            Program.Start();
            // Seeding after Start fixes the sequence that the test's casts and bites draw from;
            // tests that need another sequence reseed it themselves.
            UnityEngine.Random.InitState(0);
        }

        /// <summary>
        /// Sends each command in order and returns only the screen after the last one; with no
        /// commands it returns the empty string.
        /// </summary>
        protected static string Do(params string[] commands)
        {
            var screen = "";
            foreach (var command in commands)
            {
                screen = Program.Command(command);
            }
            return screen;
        }

        /// <summary>
        /// Reads the signed number after "Score:" on the current screen; int.Parse throws if no
        /// score is shown.
        /// </summary>
        protected static int Score => int.Parse(Regex.Match(Program.Screen(), @"Score:(-?\d+)").Groups[1].Value);

        /// <summary>
        /// Single throws unless exactly one float is shown, so this also checks that there is only
        /// one float.
        /// </summary>
        protected static Vector3 Float => Program.Shown<FloatObject>().Single().transform.position;

        protected static Vector3 FloatVelocity => Program.Shown<FloatObject>().Single().gameObject.GetComponent<Rigidbody>().velocity;

        protected static int Fishes => GameObject.FindGameObjectsWithTag("Fish").Length;

        /// <summary>
        /// Releases the cast button at the given gauge value.
        /// </summary>
        protected static string Release(float gauge)
        {
            // The slider is set directly instead of timing a held button, so a test can pick an
            // exact grade before "up" releases the cast.
            Program.Shown<Slider>().Single().value = gauge;
            return Do("up");
        }

        /// <summary>
        /// Releases at the given gauge value and runs frames until the bite, or the clear.
        /// </summary>
        protected static string Bite(float gauge)
        {
            var screen = Release(gauge);
            // Polls in 0.1 s steps for at most 310 steps, about 31 s of game time, and stops once
            // the reel button or the clear marker shows; if neither appears, the last screen is
            // returned for the caller to assert on.
            for (var i = 0; i < 310 && !screen.Contains("<reel>") && !screen.Contains("<clear>"); i++)
            {
                screen = Do("wait 0.1");
            }
            return screen;
        }

        /// <summary>
        /// The default of 0.9 falls in the Normal band of RuleTests and scores 5.
        /// </summary>
        protected static string Catch(float gauge = 0.9f)
        {
            // The reel is sent whatever Bite returned, so a timed-out bite leaves the reel command
            // with no button to press.
            Bite(gauge);
            return Do("reel");
        }

        /// <summary>
        /// Reloads PlayerPrefs from its file, as a new start of the program does.
        /// </summary>
        protected static void Restart()
        {
            // Unlike the constructor, this does not clear PlayerPrefs, so the start loads what was
            // saved before.
            PlayerPrefs.path = prefs;
            Program.Start();
        }
    }

    /// <summary>
    /// One test a job of shared/JOBS.md.
    /// </summary>
    public class JobTests : Play
    {
        [Fact]
        public void StartLoadsTheSaveAndMovesToTheGame()
        {
            // The first screen line holds the Bootstrap scene alone, and the Game scene follows at
            // State 0.
            Assert.Equal("[Bootstrap] ", Program.Screen().Split('\n')[0]);
            Assert.Contains("[Game] State 0  bgm bgm1  <easy>  <normal>  <hard>", Program.Screen());
            Assert.Empty(SaveService.Instance.SaveData.FishIds);
        }

        [Theory]
        [InlineData("easy", 10)]
        [InlineData("normal", 30)]
        [InlineData("hard", 50)]
        public void DifficultySetsTheTarget(string difficulty, int target)
        {
            // Choosing a difficulty moves State from 0 to 1 and shows the catch target after the
            // slash, with 0 caught so far.
            Assert.Contains($"State 1  bgm bgm1  <easy>  <normal>  <hard>  <menu>  <reset>  Score:0  0/{target}", Do(difficulty));
        }

        [Fact]
        public void CastGradesTheGaugeAndThrowsTheFloat()
        {
            var gauge = Program.Shown<Slider>().Single();
            // Holding for 0.42 s brings the gauge to about 0.5, which is the Perfect band. After
            // release the gauge reads 0, the grade text is gone 1.1 s later, and 3 s after that
            // the float lies at y 0 and z 20–22.
            Do("down", "wait 0.42");
            Assert.InRange(gauge.value, 0.475f, 0.525f);
            Assert.Contains("Perfect  gauge 0.000", Do("up"));
            Assert.DoesNotContain("Perfect", Do("wait 1.1"));
            Do("wait 3");
            Assert.Equal(0f, Float.y);
            Assert.InRange(Float.z, 20f, 22f);
        }

        [Fact]
        public void ReelCatchesAFishAtTheBite()
        {
            Do("easy");
            // Time.time advances with the wait commands, so this measures the game time from cast
            // to bite.
            var cast = Time.time;
            Assert.Contains("<reel>  <!>", Bite(0.9f));
            Assert.InRange(Time.time - cast, 1f, 30.1f);
            var screen = Do("reel");
            // A Normal grade scores 5, yet the count still reads 0 right after the reel;
            // CountIsOfLiveFishOnly shows it rising later.
            Assert.Contains("Score:5  0/10", screen);
            Assert.DoesNotContain("<reel>", screen);
            var fish = DataProvider.Instance.GetFish(Assert.Single(SaveService.Instance.SaveData.FishIds));
            Assert.Contains(fish.Name, screen);
            // The exact object name follows from seed 0, which the constructor sets.
            Assert.Equal("can02", GameObject.FindGameObjectsWithTag("Fish").Single().name);
            // The float was thrown toward positive z, so a negative z velocity means it is being
            // pulled back.
            Assert.True(FloatVelocity.z < 0f);
        }

        [Fact]
        public void FeverAfterAPerfectCatch()
        {
            // Seed 1 and Perfect casts at 0.5 are repeated, for at most 80 catches, until bgm2
            // plays, which comes with the fever marker.
            UnityEngine.Random.InitState(1);
            for (var i = 0; i < 80 && !Program.Screen().Contains("bgm bgm2"); i++)
            {
                Catch(0.5f);
            }
            Assert.Contains("<fever>", Program.Screen());
            var score = Score;
            // During fever a release at 0.9 still grades Perfect, and the score has risen by 100
            // once the bite shows; after two reel commands the total rise is 200.
            Assert.Contains("Perfect", Bite(0.9f));
            Assert.Contains("<reel>", Program.Screen());
            Assert.Equal(score + 100, Score);
            Assert.DoesNotContain("<reel>", Do("reel"));
            Do("reel");
            Assert.Equal(score + 200, Score);
            // Fever ends within 45.1 s of game time, and bgm1 returns.
            var screen = Do("wait 45.1");
            Assert.Contains("bgm bgm1", screen);
            Assert.DoesNotContain("<fever>", screen);
        }

        [Fact]
        public void ClearAtTheTargetMovesToTheEnding()
        {
            Do("easy");
            // At most 60 Normal catches are made, each worth 5 points, stopping when the clear
            // marker appears.
            for (var i = 0; i < 60 && !Program.Screen().Contains("<clear>"); i++)
            {
                Catch();
            }
            Assert.True(int.Parse(Regex.Match(Program.Screen(), @"(\d+)/10").Groups[1].Value) >= 10);
            // The Ending scene replaces Game between 4.8 and 5.1 s after the clear.
            Assert.Contains("[Game]", Do("wait 4.8"));
            Assert.Equal("[Bootstrap] \n[Ending] Staff roll  <skip>", Do("wait 0.3"));
        }

        [Fact]
        public void SaucerCostsPointsAndRemovesTheFish()
        {
            // Whether a fish hits the saucer depends on where it lands, so up to 30 catches are
            // tried. A score drop within 3 s marks a hit, which must cost exactly 100 points and
            // one fish object.
            for (var i = 0; i < 30; i++)
            {
                Catch();
                var score = Score;
                var fishes = Fishes;
                Do("wait 3");
                if (Score < score)
                {
                    Assert.Equal(score - 100, Score);
                    Assert.Equal(fishes - 1, Fishes);
                    return;
                }
            }
            Assert.Fail("no fish hit the saucer");
        }

        [Fact]
        public void BookListsTheCollection()
        {
            Catch();
            var fish = DataProvider.Instance.GetFish(SaveService.Instance.SaveData.FishIds.Single());
            // The book is opened, closed and opened again; the reopened book shows the caught
            // fish's icon.
            Do("menu", "close");
            Assert.Contains($"[Book] <picture>  <close>  <Icon:{fish.ImageId}>", Do("menu"));
            Assert.Contains($"<picture:{fish.ImageId}>  {fish.Name}  {fish.Description}", Do("icon 1"));
            var screen = Do("close");
            Assert.DoesNotContain("[Book]", screen);
            Assert.Contains("[Game]", screen);
            // After the book is closed there is no close button left, so the program reports
            // nothing shown.
            Assert.StartsWith("nothing shown", Do("close"));
        }

        [Fact]
        public void ResetEmptiesTheSave()
        {
            Catch();
            // Reset clears the collection at once, and the cleared save is also what the next
            // start loads.
            Do("reset");
            Assert.DoesNotContain("<Icon", Do("menu"));
            Restart();
            Assert.Empty(SaveService.Instance.SaveData.FishIds);
        }

        [Fact]
        public void CollectionSurvivesARestart()
        {
            Catch();
            // ToList takes the ids into a new list before Restart, so the comparison is made
            // against the values from before the restart.
            var ids = SaveService.Instance.SaveData.FishIds.ToList();
            Restart();
            Assert.Equal(ids, SaveService.Instance.SaveData.FishIds);
            Assert.Contains("<Icon:", Do("menu"));
        }

        [Fact]
        public void EndingScrollsThenStartsAgain()
        {
            // Moves straight to the ending without playing up to the clear.
            SceneService.Instance.Move(new Ending.Context());
            var roll = Program.Shown<Text>().Single(i => i.text == "Staff roll").transform;
            Do("wait 1");
            // One second of scrolling puts the roll at local y 40. The scene stays on Ending until
            // at least 14.3 s, and by 14.5 s the game is back at State 0.
            Assert.Equal(40f, roll.localPosition.y, 0.01f);
            Assert.Contains("[Ending]", Do("wait 13.3"));
            Assert.Contains("[Bootstrap] \n[Game] State 0", Do("wait 0.2"));
        }

        [Fact]
        public void CameraTogglesTheSecondCamera()
        {
            // The first camera command switches to vcam2, and the second switches back to vcam1.
            Assert.EndsWith("camera vcam1  camera vcam2", Do("camera"));
            Assert.EndsWith("gauge 0.000  camera vcam1", Do("camera"));
        }

        [Fact]
        public void SkyTurnsOneDegreeASecond()
        {
            Do("wait 10");
            Assert.Equal(-10f, Program.Shown<SkyRotater>().Single().transform.eulerAngles.z, 0.05f);
        }

        [Fact]
        public void VelocityLandsTheThrowOrIsZero()
        {
            // The velocity is checked by flying to the target's z: time is the z distance over z
            // velocity, here (2 − 20) / v.z. Over that time x must move linearly and y must fall
            // under gravity, and both must land on the target to 3 places.
            var start = new Vector3(1f, -5f, 20f);
            var target = new Vector3(0f, 1f, 2f);
            var velocity = Calculater.CalculateVelocity(start, target, 70f);
            var time = (target.z - start.z) / velocity.z;
            Assert.Equal(target.x, start.x + velocity.x * time, 3);
            Assert.Equal(target.y, start.y + velocity.y * time + Physics.gravity.y * time * time / 2f, 3);
            // For this start, target and third argument, the result is the zero vector instead of
            // a throw.
            Assert.Equal(Vector3.zero, Calculater.CalculateVelocity(Vector3.zero, new Vector3(0f, 10f, 1f), 10f));
        }
    }
}
