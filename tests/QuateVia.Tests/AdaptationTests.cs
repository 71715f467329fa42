/*
 * Exercises each adaptation the way a level drives it. StartLevel builds a GameLevel for one
 * module from raw content lines and lets AdaptationFactory create the adaptation. Each test then
 * pulls trials with GetNextTrial and reports them with TrialFinished, until no trial is returned
 * or a loop count is reached. The constructor loads the Graphocup settings and sets a test player
 * before every test. Some tests then write letter case or progress into that player before
 * starting the level, so those values are already set when the adaptation is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuateVia.adaptation;
using QuateVia.game;
using QuateVia.ingame;
using QuateVia.levels;
using QuateVia.player;
using Xunit;

namespace QuateVia.Tests
{
    public class AdaptationTests : EngineTest
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts from freshly loaded
        /// settings and a fresh test player.
        /// </summary>
        public AdaptationTests()
        {
            GameSettings.LoadSettings(GameID.Graphocup);
            PlayerHandler.SetTestPlayer();
        }

        /// <summary>
        /// A level of the module with the content, its adaptation made as the module makes it.
        /// </summary>
        static AdaptationBase StartLevel(IngameModule module, Action<LevelSettings> settings, params string[] content)
        {
            // The settings callback runs after SetBaseSettings and the sound folder are set, so a
            // test can override any module default. Content lines are added unparsed, exactly as a
            // level file would give them.
            var level = new GameLevel("Test:" + module);
            level.settings.SetBaseSettings(module);
            level.settings.trialSettings.soundFolder = GameSettings.defaultSoundFolder;
            settings?.Invoke(level.settings);
            level.contentRawData.AddRange(content);
            return AdaptationFactory.Create(level);
        }

        [Fact]
        public void TempleTrialsHaveTheTargetItsDistractorsAndAFilledHint()
        {
            var temple = (TempleGameAdaptation)StartLevel(IngameModule.TempleGame, null, "worm", "apple", "bee", "dragon");
            // Worm, apple, bee and dragon are given, yet every trial below may use only worm,
            // apple and bee, so dragon must never appear.
            Assert.Equal("worm's", temple.GetItemWordForms("worm")[TempleGameAdaptation.WordForm.Genitive]);

            for (int i = 0; i < 20; i++)
            {
                Trial trial = temple.GetNextTrial();
                TrialItem target = Assert.Single(trial.GetTargets());
                List<TrialItem> distractors = trial.Items.Where(item => item != target).ToList();
                Assert.InRange(distractors.Count, 1, 3);
                Assert.All(trial.Items, item => Assert.Contains(item.name, new[] { "worm", "apple", "bee" }));

                // The hint must have every placeholder filled (no "{" left), name the target, and
                // start with a capital letter.
                string hint = temple.GetCurrentHintText(target, distractors);
                Assert.DoesNotContain("{", hint);
                Assert.Contains(target.name, hint, StringComparison.OrdinalIgnoreCase);
                Assert.True(char.IsUpper(hint[0]), hint);
                temple.TrialFinished(TrialResult.CorrectOnFirst, 1);
            }

            // Of the animals set only the worm is among these items: its hint takes the apple too.
            var pair = (TempleGameAdaptation)StartLevel(IngameModule.TempleGame, null, "worm", "apple");
            for (int i = 0; i < 100; i++)
            {
                Trial trial = pair.GetNextTrial();
                Assert.Equal(new[] { "apple", "worm" }, trial.Items.Select(item => item.name).Distinct().OrderBy(n => n));
                Assert.DoesNotContain("{", pair.GetCurrentHintText(trial.firstTarget, trial.Items.Where(item => !item.isTarget).ToList()));
            }
        }

        [Fact]
        public void ItemNamesEndAtATabAsAtASpace()
        {
            PlayerHandler.CurrentPlayer.progress.SetSetting(ProgressID.letterCase, ItemCase.LowerCase);
            var matching = StartLevel(IngameModule.PictureMatchingGame, null, "kissa\tcat");
            TrialItem cat = Assert.Single(matching.GetNextTrial().Items);
            // The tab ends the name just as a space would: "kissa\tcat" gives the name "kissa",
            // and the image and sound paths are built from that name alone.
            Assert.Equal(("kissa", "graphics/picturematching/kissa", "sound/picturematching/kissa"), (cat.name, cat.Image, cat.ItemSound));

            var temple = (TempleGameAdaptation)StartLevel(IngameModule.TempleGame, null, "worm");
            Assert.Equal(new[] { "bee", "worm" }, temple.ParseItemList(new[] { "bee\tmehiläinen", "worm" }).Select(i => i.name));
        }

        [Fact]
        public void PictureLocationGivesOneTrialPerItemNamingAFittingPlace()
        {
            // Three trials are asked for over four backgrounds and three items, so one background
            // is always free to name as a new place.
            var location = (PictureLocationGameAdaptation)StartLevel(IngameModule.PictureLocationGame, s => s.adaptationSettings.trialCount = 3,
                "backgrounds=levels/placement_task_backgrounds", "items=levels/placement_task_items");
            var backgrounds = location.GetBackgrounds();
            var items = location.GetLocationItems();
            Assert.Equal((4, 3), (backgrounds.Count, items.Count));
            // Each item is first put on a background, so every trial must name a place other than
            // the one the item is on (checked at 657).
            for (int i = 0; i < items.Count; i++)
                items[i].CurrentlyOnBackground = backgrounds[i];

            Trial trial;
            var named = new List<string>();
            while ((trial = location.GetNextTrial()) != null)
            {
                var item = items.Single(x => x.name == trial.firstTarget.name);
                var place = backgrounds.Single(b => b.name == trial.Items[1].name && trial.Items[1].isTarget);
                Assert.NotSame(item.CurrentlyOnBackground, place);
                // The instruction must be one of the place's hint lines with its category word
                // replaced by the item name, its first letter capitalised, and followed by a
                // space.
                Assert.Contains(place.hintLines, hint => hint.Contains(item.category)
                    && trial.TextInstruction.StartsWith(char.ToUpper(hint[0]) + hint.Substring(1).Replace(item.category, item.name) + " "));
                named.Add(item.name);
                // Moving the item to the named place mirrors what the player would do before the
                // next trial is chosen.
                item.CurrentlyOnBackground = place;
                location.TrialFinished(TrialResult.CorrectOnFirst, 1);
            }
            Assert.Equal(items.Select(x => x.name).OrderBy(n => n), named.OrderBy(n => n));
            Assert.Equal(0, location.GetTrialsLeft());
        }

        [Fact]
        public void PictureMatchingAsksUntilEveryWordWasRightFirstTimeThreeTimes()
        {
            PlayerHandler.CurrentPlayer.progress.SetSetting(ProgressID.letterCase, ItemCase.LowerCase);
            // The quotes keep "iso talo" as one name, the "; comment" line gives no item, and
            // "Kissa" comes out lower-case because of the letter-case setting; nine trials are
            // expected up front for the three words.
            var matching = StartLevel(IngameModule.PictureMatchingGame, null, "Kissa", "\"iso talo\" 2", "; comment", "koira");
            Assert.Equal(9, matching.GetTrialsLeft());
            var rightFirst = new Dictionary<string, int>();
            Trial trial;
            int trials = 0;
            while ((trial = matching.GetNextTrial()) != null && ++trials < 100)
            {
                Assert.Equal(new[] { "iso talo", "kissa", "koira" }, trial.Items.Select(i => i.name).OrderBy(n => n));
                TrialItem target = Assert.Single(trial.GetTargets());
                Assert.Equal("graphics/picturematching/" + target.name, target.Image);
                Assert.Equal("sound/picturematching/" + target.name, target.ItemSound);
                // Every second trial is answered right first time and the others are canceled.
                // Nine right answers (three words × three) therefore take 18 trials, and the 100
                // cap only stops a loop that never ends.
                bool right = trials % 2 == 0;
                if (right) rightFirst[target.name] = rightFirst.GetValueOrDefault(target.name) + 1;
                matching.TrialFinished(right ? TrialResult.CorrectOnFirst : TrialResult.Canceled, 1);
            }
            Assert.Equal(18, trials);
            Assert.All(rightFirst.Values, count => Assert.Equal(3, count));
        }

        [Fact]
        public void FreestyleStartsAtTheFirstKnownSetRepeatsAndEnds()
        {
            // The third set, with "puu", is stored as already-known progress; the test expects
            // play to start there and skip the first two sets.
            PlayerHandler.CurrentPlayer.progress.PutToDictionary(ProgressID.FreestyleFormingProgress, "sinä|olet|ulkona", new List<string> { "puu" });
            var sets = new[] { "*minä|*olen|*koti|[talo]", "*me|*olemme|[talo]", "*sinä|*olet|*ulkona|[puu]", "*hän|*on|*kotona" };
            var freestyle = (FreestyleFormingAdaptation)StartLevel(IngameModule.FreestyleForming, null, sets);

            Trial trial = freestyle.GetNextTrial();
            Assert.Equal("sinä|olet|ulkona", trial.trialName);
            Assert.True(trial.IsMultipleChoice);
            Assert.Equal(ItemType.MODEL, trial.Items.Single(i => i.name == "[puu]").itemType);
            // Two trials are expected while on the third of four sets.
            Assert.Equal(2, freestyle.GetTrialsLeft());

            freestyle.TrialFinished(TrialResult.CorrectOnFirst, 1);
            // When readyForNewTrial is false, finishing keeps the same trial object; after a
            // Canceled result with the flag set, the same set comes back as a new object.
            Assert.Same(trial, freestyle.GetNextTrial());
            freestyle.readyForNewTrial = true;
            freestyle.TrialFinished(TrialResult.Canceled, 1);
            Trial repeat = freestyle.GetNextTrial();
            Assert.NotSame(trial, repeat);
            Assert.Equal(trial.trialName, repeat.trialName);

            freestyle.readyForNewTrial = true;
            freestyle.TrialFinished(TrialResult.CorrectOnFirst, 1);
            Assert.Equal("hän|on|kotona", freestyle.GetNextTrial().trialName);
            freestyle.readyForNewTrial = true;
            freestyle.TrialFinished(TrialResult.CorrectOnFirst, 1);
            Assert.Equal(0, freestyle.GetTrialsLeft());
            Assert.Null(freestyle.GetNextTrial());
        }

        [Fact]
        public void StoryDemoHandsOutEachGroupOnceInOrder()
        {
            var story = StartLevel(IngameModule.StoryDemo, null, "Olipa kerran|--|kissa", "Se söi|kalaa");
            Trial first = story.GetNextTrial();
            // "--" comes back as a MODEL item, while the other parts are SELECTION items whose
            // sounds come from the default sound folder.
            Assert.Equal(new[] { "Olipa kerran", "--", "kissa" }, first.Items.Select(i => i.RichText));
            Assert.Equal(new[] { ItemType.SELECTION, ItemType.MODEL, ItemType.SELECTION }, first.Items.Select(i => i.itemType));
            Assert.Equal(GameSettings.defaultSoundFolder + "/kissa", first.Items[2].ItemSound);
            Assert.Equal("kalaa", story.GetNextTrial().Items[1].PlainText);
            Assert.Null(story.GetNextTrial());
            Assert.Equal(0, story.GetTrialsLeft());
        }

        [Fact]
        public void TargetSelectorNeverPicksOneTargetThreeTimesInARow()
        {
            var selector = new TargetSelector();
            var items = new List<TrialItem> { new TrialItem("a", "a"), new TrialItem("b", "b") };
            var random = new MersenneTwister();
            // Two hundred picks from two items leave plenty of chances for a run of three; both
            // names must still appear, so the selector never gets stuck on one.
            string[] picks = Enumerable.Range(0, 200).Select(_ => selector.GetTarget(items, random).name).ToArray();
            for (int i = 2; i < picks.Length; i++)
                Assert.False(picks[i] == picks[i - 1] && picks[i] == picks[i - 2], "three in a row at " + i);
            Assert.Contains("a", picks);
            Assert.Contains("b", picks);
        }
    }
}
