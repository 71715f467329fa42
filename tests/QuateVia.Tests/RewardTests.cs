/*
 * Tests the rewards shown after play: the fireworks reward scene that leads to the next module,
 * the fireworks started over a map scene, and the level summary's stars, coins and percentage. The
 * map test colours the start's rocket prefab with ColorRockets. The fireworks tests follow rockets
 * over simulated time, counting only active ones or, with the include-inactive flag, spent ones as
 * well. Private fields of the summary and its parts are read by name with SceneTable's Get.
 */
using System.Linq;
using QuateVia.avatar;
using QuateVia.game;
using QuateVia.ingame;
using QuateVia.levelselector.map;
using QuateVia.player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static QuateVia.Start.SceneTable;

namespace QuateVia.Tests
{
    public class RewardTests : GameTest
    {
        /// <summary>The rocket of the start's fireworks prefab, its burst in the given colour with a one-second trail.</summary>
        static void ColorRockets(Color color)
        {
            // The prefab asset itself is changed, so fireworks built from it later in the test
            // take this colour. MainModule is a struct, but its setters write through to the
            // particle system.
            var fireworks = (Fireworks)LoadAsset("Fireworks", typeof(Fireworks));
            var main = fireworks.fireworkPrefab.GetComponent<Firework>().explosionPrefabs[0].GetComponent<FireworkExplosion>().trailExplosion.main;
            main.startColor = color;
            main.startLifetime = 1;
        }

        static PlayerAvatar Avatar(Vector3 at)
        {
            // A loaded model with an Animator becomes the boy model. Dancing reads the Dance flag
            // on the avatar's model instance.
            GameObject model = Host.BuildAsset(typeof(Animator), "Model").gameObject;
            PlayerAvatar avatar = Host.Build<PlayerAvatar>(configure: a => { a.playerAvatarSettings = new PlayerAvatarSettings(1, Gender.boy); a.boyModel = model; });
            avatar.transform.position = at;
            return avatar;
        }

        static bool Dancing(PlayerAvatar avatar)
        {
            return avatar.ModelInstance.GetComponent<Animator>().GetBool("Dance");
        }

        static int Active<T>(Transform parent) where T : Component
        {
            // Counts active objects only. GetComponentsInChildren without true skips inactive
            // ones, whereas calls that pass true also count spent, inactive rockets.
            return parent.GetComponentsInChildren<T>().Length;
        }

        [Fact]
        public void FireworksRewardFiresEverySecondWhileTheAvatarDancesThenStartsTheNextModule()
        {
            StartGame(GameID.EkapeliRibbit);
            loadedScenes.Clear();
            // The next module's scene is only noted.
            Host.SceneBuilder = name => { loadedScenes.Add(name); return true; };
            PlayerAvatar avatar = Avatar(Vector3.zero);
            Transform sky = new GameObject("Sky").transform;
            // Kept across scene loads, the sky collects the rockets of both reward runs.
            Object.DontDestroyOnLoad(sky.gameObject);
            FireworksReward Reward()
            {
                BuildScene(nameof(SceneName.FireworksReward));
                FireworksReward built = Object.FindObjectOfType<FireworksReward>();
                // Rockets are parented to the test's sky object so they can be counted there.
                built.fireworkParent = sky;
                return built;
            }
            FireworksReward reward = Reward();
            Host.Frame();
            Assert.True(Dancing(avatar));
            // One rocket fires on the first frame and one more each second, giving two after 1.1
            // s.
            Assert.Equal(1, Active<Firework>(sky));
            Host.Run(1.1f);
            Assert.Equal(2, Active<Firework>(sky));
            Host.Run(50, 0.05f);
            Assert.Empty(loadedScenes);
            // After about 51 s, no next module has loaded yet, and the sky holds at most three
            // rockets counting inactive ones, so spent rockets do not pile up.
            Assert.True(sky.GetComponentsInChildren<Firework>(true).Length <= 3);
            Assert.True(Host.RunUntil(() => loadedScenes.Count > 0, 10, 0.05f));
            // The next module loads within ten more seconds, only after more than 53 s of game
            // time, and it is Menu.
            Assert.True(Time.time > 53);
            Assert.Equal(new[] { "Menu" }, loadedScenes);

            reward = Reward();
            Host.Run(1);
            Transform flying = sky.GetComponentsInChildren<Firework>().Last().transform;
            Vector3 at = flying.position;
            // Leaving early loads Menu within a second and freezes the last rocket in place: its
            // position is unchanged one second later.
            reward.ExitModule();
            Host.Run(1);
            Assert.Equal(new[] { "Menu", "Menu" }, loadedScenes);
            Assert.Equal(at, flying.position);
        }

        /// <summary>The map scene around the fireworks: camera, light, canvas, avatar and maybe the map module.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FireworksDimZoomDanceFireRocketsAndRestoreWithOrWithoutAMap(bool withMap)
        {
            // The scene has a camera at (3, 5, -20) with a 40 degree field of view, a sun, white
            // ambient light and an input canvas. With a map, the avatar stands at x = 2 and the
            // map has a hidden sky gradient and a level with a renderer.
            var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            cam.transform.position = new Vector3(3, 5, -20);
            Camera camera = cam.GetComponent<Camera>();
            camera.fieldOfView = 40;
            Light sun = new GameObject("Directional light", typeof(Light)).GetComponent<Light>();
            RenderSettings.ambientLight = Color.white;
            var canvas = new GameObject("HUD", typeof(Canvas), typeof(GraphicRaycaster));
            PlayerAvatar avatar = withMap ? Avatar(new Vector3(2, 0, 0)) : null;
            AvatarMovementMonitor monitor = Host.Build<AvatarMovementMonitor>("Avatar Facing Wrapper");
            monitor.facingTarget = new GameObject("Avatar Facing Point").transform;
            MapScreen map = null;
            if (withMap)
            {
                map = Host.Build<MapScreen>();
                new GameObject("SkyGradient").transform.SetParent(map.transform);
                map.transform.Find("SkyGradient").gameObject.SetActive(false);
                Host.Build<MapLevel>(parent: map.levelCreator.transform).levels.gameObject.AddComponent<MeshRenderer>();
            }
            ColorRockets(Color.blue);

            Host.Build<FireworksStarter>().StartFireworks();
            Fireworks fireworks = Object.FindObjectOfType<Fireworks>();
            // The fireworks first appear at the camera's x of 3, at ground height.
            Assert.Equal(new Vector3(3, 0, 0), fireworks.transform.position);
            int closed = 0;
            fireworks.closeListener += () => closed++;
            Host.Run(1.05f);
            // After about a second they sit at the avatar's x of 2 when there is an avatar, and
            // stay at 3 otherwise. The camera moves to x = 2 (or 0 without an avatar), 4 units up
            // and 8 back, widening to 60 degrees.
            Assert.Equal(withMap ? 2 : 3, fireworks.transform.position.x);
            // The sun dims to 0.1 and ambient light to 0.1 grey, and the canvas, its raycaster and
            // game input are all switched off.
            Assert.Equal(0.1f, sun.intensity, 2);
            Assert.Equal(new Color(0.1f, 0.1f, 0.1f), RenderSettings.ambientLight);
            Assert.False(canvas.GetComponent<Canvas>().enabled || canvas.GetComponent<GraphicRaycaster>().enabled || GInput.inputEnabled);
            Assert.Equal(new Vector3(withMap ? 2 : 0, 4, -8), cam.transform.position);
            Assert.Equal(60, camera.fieldOfView, 1);
            if (withMap)
            {
                // With a map, the avatar faces the fireworks and dances, map input stops, the sky
                // gradient shows and the last level's mesh is hidden.
                Assert.True(monitor.faceTargetWhenIdling);
                Assert.Equal(fireworks.transform.position, monitor.facingTarget.position);
                Assert.True(Dancing(avatar));
                Assert.False(map.EnableInputs);
                Assert.True(map.transform.Find("SkyGradient").gameObject.activeSelf);
                Assert.False(map.levelCreator.LastLevel.levels.GetComponent<MeshRenderer>().enabled);
            }

            // The first rocket left at 1 s: it bursts after 0.4 + 1.5 s, flashes and goes back to the pool.
            Host.Run(1.9f);
            Firework first = fireworks.GetComponentsInChildren<Firework>(true).First();
            // Bursting at a height of 8.5 or more, the rocket's light shines in the blue set by
            // ColorRockets, and one explosion is active.
            Assert.True(first.transform.position.y >= 8.5f);
            Assert.True(first.GetComponent<Light>().enabled);
            Assert.Equal(Color.blue, first.GetComponent<Light>().color);
            Assert.Equal(1, Active<FireworkExplosion>(fireworks.transform));
            Host.Run(0.12f);
            // 0.12 s later the rocket is inactive. After 0.1 s more it is active again, near the
            // bottom with its light off.
            Assert.False(first.gameObject.activeSelf);
            Host.Run(0.1f);
            Assert.True(first.gameObject.activeSelf && !first.GetComponent<Light>().enabled && first.transform.localPosition.y < 1);
            Host.Run(7);
            // Seven seconds on, between 2 and 5 rockets exist counting inactive ones, and the
            // close listener has not fired.
            Assert.InRange(fireworks.GetComponentsInChildren<Firework>(true).Length, 2, 5);
            Assert.Equal(0, closed);

            Host.Run(4);
            // About 14 s in, the close listener has fired exactly once and the fireworks object is
            // destroyed; Unity's == reports a destroyed object as null.
            Assert.Equal(1, closed);
            Assert.True(fireworks == null);
            // Everything is put back: sun at 1, white ambient light, input on, and the camera at
            // (3, 5, -20) with 40 degrees and a 0.3 near plane.
            Assert.Equal(1, sun.intensity, 2);
            Assert.Equal(Color.white, RenderSettings.ambientLight);
            Assert.True(canvas.GetComponent<Canvas>().enabled && canvas.GetComponent<GraphicRaycaster>().enabled && GInput.inputEnabled);
            Assert.Equal(new Vector3(3, 5, -20), cam.transform.position);
            Assert.Equal(40, camera.fieldOfView, 1);
            Assert.Equal(0.3f, camera.nearClipPlane, 3);
            if (withMap)
            {
                Assert.False(Dancing(avatar));
                Assert.True(map.EnableInputs);
                Assert.False(map.transform.Find("SkyGradient").gameObject.activeSelf);
                Host.Run(0.6f);
                // The level mesh fades back in rather than switching on at once: 0.6 s after the
                // close its alpha has reached 1.
                Assert.Equal(1, map.levelCreator.LastLevel.levels.GetComponent<MeshRenderer>().material.color.a, 2);
            }
        }

        [Fact]
        public void LevelSummaryShowsStarsTextCoinsPercentageAndFailReason()
        {
            LevelSummary summary = Host.Build<LevelSummary>(configure: SummaryContents);
            Gradient gradient = Get<Gradient>(summary, "percentageGradient");
            GameObject[] stars = Get<GameObject[]>(Get<StarsAnim>(summary, "starsAnim"), "stars");
            TMP_Text passed = Get<TMP_Text>(summary, "passedText"), coins = Get<TMP_Text>(summary, "coinsText");
            TMP_Text percentage = Get<TMP_Text>(summary, "percentageText"), reason = Get<TMP_Text>(summary, "failReason");

            // This is two of three stars on a passed level, with 40 coins and 75 %. The percentage
            // colour is expected to equal the gradient's value at 0.5.
            summary.ShowReward(2, 3, new LevelResultStats { levelPassed = true, rewardCoins = 40, correctPercentage = 75 });
            Assert.Equal("Level passed!", passed.text);
            Assert.Equal("75%", percentage.text);
            Assert.Equal(gradient.Evaluate(0.5f), percentage.color);
            Assert.False(reason.gameObject.activeSelf);
            Host.Run(0.75f);
            // Coins count up over time: 15 to 25 at 0.75 s, and the full 40 a second later.
            Assert.InRange(int.Parse(coins.text), 15, 25);
            Assert.True(stars[2].GetComponent<Dissolve>().dissolving);
            // The third star, not earned, dissolves while the first two play their animation once
            // each. Two seconds later the dissolve has stopped with a slice amount of 1.
            Assert.False(stars[0].GetComponent<Dissolve>().dissolving);
            Host.Run(1);
            Assert.Equal("40", coins.text);
            Assert.Equal(new[] { 1, 1, 0 }, stars.Select(s => s.transform.parent.GetComponent<Animation>().playCount));
            Host.Run(2);
            Assert.False(stars[2].GetComponent<Dissolve>().dissolving);
            var dissolved = new MaterialPropertyBlock();
            Get<MeshRenderer>(stars[2].GetComponent<Dissolve>(), "meshRenderer").GetPropertyBlock(dissolved);
            Assert.Equal(1, dissolved.GetFloat("_SliceAmount"));

            // A NaN percentage shows as 0 % in red, and a failed level shows its reason and no
            // coins.
            summary.ShowReward(0, 3, new LevelResultStats { levelPassed = false, correctPercentage = float.NaN, failReason = "Too many mistakes" });
            Assert.Equal("Level failed", passed.text);
            Assert.Equal("0%", percentage.text);
            Assert.Equal(Color.red, percentage.color);
            Assert.True(reason.gameObject.activeSelf);
            Assert.Equal("Too many mistakes", reason.text);
            Assert.Equal("0", coins.text);

            // Passing with 40 % and no stars reads as passed but played badly, with no reason
            // shown.
            summary.ShowReward(0, 3, new LevelResultStats { levelPassed = true, correctPercentage = 40 });
            Assert.Equal("Level passed, but played badly", passed.text);
            Assert.False(reason.gameObject.activeSelf);
        }
    }
}
