using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CFW;
using Cinemachine;
using GGJ2019;
using GGJ2019.Scenes.Book;
using GGJ2019.Scenes.Ending;
using GGJ2019.Scenes.Game;
using GGJ2019.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The objects that Unity's scene files and prefabs would hold, with their serialized fields.
    /// </summary>
    internal static class Layouts
    {
        private static readonly string csv = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "fish.csv"));

        private static GameObject fishPrefab;

        private static Icon iconPrefab;

        private static Transform[] popups;

        /// <summary>
        /// Makes the prefabs outside any scene, so they stay inert until instantiated, and
        /// registers the scenes.
        /// </summary>
        public static void Register()
        {
            fishPrefab = FishPrefab();
            iconPrefab = IconPrefab();
            popups = new[] { "Normal", "Good", "Great", "Perfect" }.Select(Popup).ToArray();
            SceneManager.Register("Bootstrap", BootstrapScene);
            SceneManager.Register("Game", GameScene);
            SceneManager.Register("Book", BookScene);
            SceneManager.Register("Ending", EndingScene);
        }

        private static void BootstrapScene()
        {
            var root = new GameObject("Bootstrap");
            root.AddComponent<Engine>();
            root.AddComponent<SceneService>();
            root.AddComponent<SaveService>();
            root.AddComponent<BookService>();
            var sprites = new CSVReader().Read(csv).Select(i => (string)i["image_id"]).Distinct()
                .Select(i => new DataProvider.KeySpritePair { Key = i, Sprite = new Sprite { name = i }, Prefab = i == "can02" ? fishPrefab : null });
            root.AddComponent<DataProvider>().Set("csv", new TextAsset(csv)).Set("sprites", sprites.ToArray());
        }

        private static void GameScene()
        {
            var root = new GameObject("Game");
            var game = root.AddComponent<Game>().Set("animator", root.AddComponent<Animator>());
            var canvas = new GameObject("Canvas").transform;
            Button("easy", canvas, game.OnEasyButtonClicked);
            Button("normal", canvas, game.OnNormalButtonClicked);
            Button("hard", canvas, game.OnHardButtonClicked);
            Button("menu", canvas, game.OnMenuClicked);
            Button("reset", canvas, game.OnResetButtonClicked);
            root.AddComponent<ScoreService>().Set("scoreText", Label(canvas)).Set("quantityText", Label(canvas)).Set("clearAnimation", Picture("clear", canvas, false));
            root.AddComponent<FishSpawner>().Set("resultText", Label(canvas)).Set("spawnPoint", Place("Spawn", 0f, 0f, 0f)).Set("targetPoint", Place("Target", 0f, 1f, 2f)).Set("value", 3f)
                .Set("evaluationRarityRatesList", new[] { Rates(FishSpawner.Evaluation.Normal, 80, 20), Rates(FishSpawner.Evaluation.Good, 60, 30, 10), Rates(FishSpawner.Evaluation.Great, 40, 40, 20), Rates(FishSpawner.Evaluation.Perfect, 20, 40, 40) });

            var fisher = Place("Fisher", 0f, 1f, 0f);
            var floatObject = new GameObject("Float");
            floatObject.transform.SetParent(fisher);
            floatObject.AddComponent<FloatObject>().Set("rigidbody", floatObject.AddComponent<Rigidbody>());
            var cast = Picture("cast", canvas, true);
            var reel = Picture("reel", canvas, false);
            // Made after the float, so the float's clamp runs before a missed bite pulls it back.
            var caster = new GameObject("Caster").AddComponent<ButtonCreateFish>().Set("parentCanvasObject", canvas).Set("PowerGuage", new GameObject("Gauge").AddComponent<Slider>())
                .Set("normalPrefab", popups[0]).Set("goodPrefab", popups[1]).Set("greatPrefab", popups[2]).Set("perfectPrefab", popups[3])
                .Set("fisher", fisher.gameObject.AddComponent<Fisher>().Set("fisher", fisher).Set("floatObject", floatObject))
                .Set("feverGuage", Picture("fever", canvas, false)).Set("fishingButton", reel).Set("exclamation", Picture("!", canvas, false));
            Program.Wire("down", cast, caster.OnButtonDown);
            Program.Wire("up", cast, caster.OnButtonUp);
            Program.Wire("reel", reel, caster.OnClickFishingButton);

            var audio = root.AddComponent<AudioSource>();
            var bgms = new[] { new AudioClip { name = "bgm1" }, new AudioClip { name = "bgm2" } };
            audio.clip = bgms[0];
            audio.Play();
            root.AddComponent<BgmController>().Set("bgms", bgms).Set("audio", audio);
            var vcam1 = new GameObject("vcam1").AddComponent<CinemachineVirtualCamera>();
            var vcam2 = new GameObject("vcam2").AddComponent<CinemachineVirtualCamera>();
            vcam2.gameObject.SetActive(false);
            var cameras = root.AddComponent<CameraService>().Set("vcam1", vcam1).Set("vcam2", vcam2);
            Button("camera", canvas, cameras.ChangeCamera);
            var sky = new GameObject("Sky");
            sky.AddComponent<SkyRotater>().Set("transform", sky.transform);
            // On the apex of throws from the right-hand side, away from the float's path.
            var saucer = Place("Saucer", 1.3f, 9f, 10f).gameObject;
            saucer.AddComponent<SphereCollider>().radius = 1.5f;
            saucer.AddComponent<Saucer>();
        }

        private static void BookScene()
        {
            var root = new GameObject("Book");
            var book = root.AddComponent<Book>().Set("iconImage", Picture("picture", root.transform, true).GetComponent<Image>())
                .Set("nameText", Label(root.transform)).Set("descriptionText", Label(root.transform))
                .Set("content", Place("Content", 0f, 0f, 0f)).Set("iconPrefab", iconPrefab);
            Button("close", root.transform, book.OnCloseButtonClicked);
        }

        private static void EndingScene()
        {
            var root = new GameObject("Ending");
            var roll = Label(root.transform);
            roll.text = "Staff roll";
            var ending = root.AddComponent<Ending>().Set("staffRoll", roll.transform);
            Button("skip", root.transform, ending.OnClickSkipButton);
        }

        private static GameObject FishPrefab()
        {
            var fish = new GameObject("can02") { tag = "Fish" };
            fish.AddComponent<Rigidbody>();
            return fish;
        }

        private static Icon IconPrefab()
        {
            var icon = new GameObject("Icon");
            return icon.AddComponent<Icon>().Set("image", icon.AddComponent<Image>());
        }

        private static Transform Popup(string grade)
        {
            var popup = new GameObject(grade);
            popup.AddComponent<Text>().text = grade;
            popup.AddComponent<DestroyByTime>().lifetime = 1f;
            return popup.transform;
        }

        private static FishSpawner.EvaluationRarityRates Rates(FishSpawner.Evaluation evaluation, params int[] rates)
        {
            var pairs = rates.Select((rate, i) => new FishSpawner.EvaluationRarityRates.RarityRatesPair { Rarity = (i + 1).ToString(), Rates = rate });
            return new FishSpawner.EvaluationRarityRates { Evaluation = evaluation, rarityRatesPair = pairs.ToArray() };
        }

        private static Transform Place(string name, float x, float y, float z)
        {
            var transform = new GameObject(name).transform;
            transform.localPosition = new Vector3(x, y, z);
            return transform;
        }

        private static Text Label(Transform parent)
        {
            var label = new GameObject("Text");
            label.transform.SetParent(parent);
            return label.AddComponent<Text>();
        }

        private static GameObject Picture(string name, Transform parent, bool active)
        {
            var picture = new GameObject(name);
            picture.transform.SetParent(parent);
            picture.SetActive(active);
            picture.AddComponent<Image>();
            return picture;
        }

        private static GameObject Button(string name, Transform parent, Action click)
        {
            var button = Picture(name, parent, true);
            Program.Wire(name, button, click);
            return button;
        }

        /// <summary>
        /// Fills a serialized field, private ones included, as Unity's scene loader does.
        /// </summary>
        private static T Set<T>(this T target, string field, object value)
        {
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
            return target;
        }
    }
}
