/*
 * Checks the avatar components against hand-built models. A model prefab is an Animator root with
 * one skinned head mesh and WearableItem children. Each test builds an avatar on such a model and
 * then changes its settings, expressions, audio, IK or input. It reads the result back from the
 * head renderer's property block, the active items, the playing audio sources or the avatar's
 * position. PlayerAvatarSettings is also tested alone for saving, equipping and a corrupt file,
 * and tests that build avatars from settings load a game's settings or start a game first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuateVia.avatar;
using QuateVia.avatar.items;
using QuateVia.game;
using QuateVia.levelselector.map;
using QuateVia.player;
using QuateVia.playerselector;
using QuateVia.sound;
using UnityEngine;
using Xunit;

namespace QuateVia.Tests
{
    /// <summary>The avatars: saved looks, models, expressions, footsteps, IK and walking to a press.</summary>
    public class AvatarTests : GameTest
    {
        /// <summary>
        /// An extra item ID placed in the boy model's hair slot beside the default hair, so
        /// equipping it shows whether an equipped item replaces the slot's default.
        /// </summary>
        const int OtherHairID = 99;

        /// <summary>
        /// Compares within 0.001 world units, so float rounding in IK and click positions does not
        /// fail the test; on failure the message shows both vectors.
        /// </summary>
        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
        }

        /// <summary>A model prefab: a head mesh and the given items, each in its slot.</summary>
        static GameObject Model(string name, params (int id, AvatarSlot slot)[] items)
        {
            // The tests expect the avatar's instance of this root to be named with the (Clone)
            // suffix.
            GameObject model = Host.BuildAsset(typeof(Animator), name).gameObject;
            // This single SkinnedMeshRenderer is what ModelColor and the expression test find with
            // GetComponentInChildren, so colours and blend shapes are read from it.
            new GameObject("HeadModel", typeof(SkinnedMeshRenderer)).transform.SetParent(model.transform, false);
            foreach (var (id, slot) in items)
            {
                // Each item is its own child object, so wearing or hiding it shows as that
                // object's activeSelf, which Worn reads.
                WearableItem item = new GameObject("Item" + id).AddComponent<WearableItem>();
                item.itemID = id;
                item.slot = slot;
                item.transform.SetParent(model.transform, false);
            }
            return model;
        }

        static PlayerAvatar BuildPlayerAvatar(PlayerAvatarSettings settings)
        {
            // The boy model carries two hair items in one slot plus the default shirt; the girl
            // model carries only her default hair, so a gender switch can show her default taking
            // over.
            GameObject boy = Model("BoyModel", (DefaultItems.DEFAULT_HAIR_MALE, AvatarSlot.hair), (OtherHairID, AvatarSlot.hair), (DefaultItems.DEFAULT_SHIRT, AvatarSlot.shirt));
            GameObject girl = Model("GirlModel", (DefaultItems.DEFAULT_HAIR_FEMALE, AvatarSlot.hair));
            return Host.Build<PlayerAvatar>(configure: a => { a.playerAvatarSettings = settings; a.boyModel = boy; a.girlModel = girl; });
        }

        static Color ModelColor(BaseAvatar avatar, string property)
        {
            var block = new MaterialPropertyBlock();
            // The avatar is expected to apply colours through the head renderer's property block,
            // so the block is copied out and the named shader colour read from it.
            avatar.ModelInstance.GetComponentInChildren<SkinnedMeshRenderer>().GetPropertyBlock(block);
            return block.GetColor(Shader.PropertyToID(property));
        }

        static bool Worn(BaseAvatar avatar, int itemID)
        {
            // Inactive children are included so hidden items are found too; Single throws unless
            // the ID appears exactly once, and activeSelf is what counts as worn.
            return avatar.ModelInstance.GetComponentsInChildren<WearableItem>(true).Single(i => i.itemID == itemID).gameObject.activeSelf;
        }

        [Fact]
        public void PlayerAvatarSettingsAreSavedLoadedEquippedAndACorruptFileFallsBack()
        {
            GameSettings.LoadSettings(GameID.QuateVia);
            // Unequipping an item that was never equipped must not write a save file for player 8.
            new PlayerAvatarSettings(8).UnEquipItem(3);
            Assert.False(PlayerAvatarSettings.GetFile(8).Exists);

            // Nothing below saves explicitly, yet LoadFromFile(7) must match, so each change is
            // expected to save the settings.
            var settings = new PlayerAvatarSettings(7, Gender.girl);
            settings.SkinColor = new Color32(208, 169, 98, 255);
            settings.HairColorUnlock = AvatarColors.GetColorUnlock(2, 1);
            settings.EquipItem(10);
            // Equipping 10 twice keeps one entry, and unequipping it leaves only 11.
            settings.EquipItem(10);
            settings.EquipItem(11);
            settings.UnEquipItem(10);
            Assert.Equal(new List<int> { 11 }, settings.EquippedItems);
            Assert.True(settings.IsEquipped(11) && !settings.IsEquipped(10));

            PlayerAvatarSettings loaded = PlayerAvatarSettings.LoadFromFile(7);
            // ToString is compared as a whole-state fingerprint, with gender and skin also checked
            // directly; the Color32 is converted to Color to match the loaded float colour.
            Assert.Equal(settings.ToString(), loaded.ToString());
            Assert.Equal(Gender.girl, loaded.Gender);
            Assert.Equal((Color)new Color32(208, 169, 98, 255), loaded.SkinColor);

            FileInfo file = PlayerAvatarSettings.GetFile(7);
            // Three 0xFF bytes make the save unreadable: loading returns null instead of throwing,
            // and a file with a .bak suffix is left beside the path.
            File.WriteAllBytes(file.FullName, new byte[] { 0xFF, 0xFF, 0xFF });
            Assert.Null(PlayerAvatarSettings.LoadFromFile(7));
            Assert.True(File.Exists(file.FullName + ".bak"));
            // A second load still returns null rather than finding a valid file.
            Assert.Null(PlayerAvatarSettings.LoadFromFile(7));
        }

        [Fact]
        public void PlayerAndNpcAvatarsShowTheirSettingsOnTheModelAndFollowChanges()
        {
            GameSettings.LoadSettings(GameID.QuateVia);
            var settings = new PlayerAvatarSettings(7);
            // OtherHairID is equipped before the avatar exists, so the model must wear it from the
            // first build.
            settings.EquipItem(OtherHairID);
            PlayerAvatar avatar = BuildPlayerAvatar(settings);

            // FindActivePlayerAvatar must return this object, the only PlayerAvatar in the scene.
            Assert.Equal("BoyModel(Clone)", avatar.ModelInstance.name);
            Assert.Same(avatar.gameObject, PlayerAvatar.FindActivePlayerAvatar());
            // With no hair colour set, the hair shows AvatarColors.GetColor of the first default
            // hair colour ID with 0 as the second argument.
            Assert.Equal(AvatarColors.GetColor(AvatarColors.DEFAULT_HAIR_COLOR_IDS[0], 0), ModelColor(avatar, "_HairColor"));
            // The equipped hair hides the slot's default hair, while the untouched shirt slot
            // keeps its default.
            Assert.True(Worn(avatar, OtherHairID) && !Worn(avatar, DefaultItems.DEFAULT_HAIR_MALE) && Worn(avatar, DefaultItems.DEFAULT_SHIRT));

            // Changes to the settings object show on the model at once, with no frame run in
            // between.
            settings.SkinColor = Color.white;
            Assert.Equal(Color.white, ModelColor(avatar, "_SkinColor"));
            // A gender change swaps in a girl model instance, carries the skin colour over and
            // puts her default hair on, since the girl model has no OtherHairID.
            settings.Gender = Gender.girl;
            Assert.Equal("GirlModel(Clone)", avatar.ModelInstance.name);
            Assert.Equal(Color.white, ModelColor(avatar, "_SkinColor"));
            Assert.True(Worn(avatar, DefaultItems.DEFAULT_HAIR_FEMALE));

            // The NPC gets no settings here; it is expected to wear blue clothes and the default
            // hair, and its own npcAvatarSettings drive later colour changes.
            NPCAvatar npc = Host.Build<NPCAvatar>(configure: a => { a.boyModel = Model("NpcModel", (DefaultItems.DEFAULT_HAIR_MALE, AvatarSlot.hair), (OtherHairID, AvatarSlot.hair)); });
            Assert.Equal(Color.blue, ModelColor(npc, "_ClothesColor"));
            Assert.True(Worn(npc, DefaultItems.DEFAULT_HAIR_MALE) && !Worn(npc, OtherHairID));
            npc.npcAvatarSettings.PantsColor = Color.green;
            Assert.Equal(Color.green, ModelColor(npc, "_PantsColor"));
        }

        [Fact]
        public void ACheatPlayersAvatarWearsItsCardsItemsOnTheDefaultSkin()
        {
            // Ribbit is started and the player selector gets half a second to open before a cheat
            // player is made.
            StartGame(GameID.EkapeliRibbit);
            PlayerSelector.StartPlayerSelector();
            Host.Run(0.5f);
            Object.FindObjectOfType<PlayerSelector>().CreateCheatPlayer();

            // One of the cards' items in each of their slots (the hats share one), as saved; no card is left at the root.
            PlayerAvatar avatar = Object.FindObjectOfType<PlayerAvatar>();
            WearableItem[] worn = avatar.ModelInstance.GetComponentsInChildren<WearableItem>();
            // The sorted slots feet, hair and shirt mean exactly one worn item per slot, and the
            // worn IDs must match those saved for the cheat player's ID.
            Assert.Equal(new[] { AvatarSlot.feet, AvatarSlot.hair, AvatarSlot.shirt }, worn.Select(i => i.slot).OrderBy(s => s));
            Assert.Equal(worn.Select(i => i.itemID).OrderBy(i => i), PlayerAvatarSettings.LoadFromFile(avatar.playerAvatarSettings.PlayerID).EquippedItems.OrderBy(i => i));
            Assert.Equal((Color)new Color32(208, 169, 98, 255), ModelColor(avatar, "_SkinColor"));
            Assert.Null(GameObject.Find("/Cap"));
        }

        [Fact]
        public void AColourCardsColourShowsOnTheAvatar()
        {
            GameSettings.LoadSettings(GameID.QuateVia);
            var settings = new PlayerAvatarSettings(7);
            PlayerAvatar avatar = BuildPlayerAvatar(settings);
            // The first colour card in the map stands for any unlocked colour; only its prefabID
            // is passed, so the avatar must look the colour up from the card.
            ColorCardInfo colour = ColorsMap.Instance.GetColors().First();
            settings.ClothesColorUnlock = new ColorUnlock { prefabID = colour.prefabID };
            Assert.Equal(colour.color, ModelColor(avatar, "_ClothesColor"));
        }

        [Fact]
        public void AvatarExpressionsDriveTheBlendShapesAndDecayAfterTheHold()
        {
            GameSettings.LoadSettings(GameID.QuateVia);
            PlayerAvatar avatar = BuildPlayerAvatar(new PlayerAvatarSettings(7));
            // The expression component is added to an already built avatar, and a frame runs
            // before any value is set so it can wake and start first.
            AvatarExpressions expressions = avatar.gameObject.AddComponent<AvatarExpressions>();
            SkinnedMeshRenderer head = avatar.ModelInstance.GetComponentInChildren<SkinnedMeshRenderer>();
            Host.Frame();

            // Happiness 1 must reach weight 100 on blend shape 2 within the 0.5 s hold; one second
            // later it has fallen only to 84 to 87, so the decay is gradual.
            expressions.Happiness = 1;
            expressions.HoldExpressionFor = 0.5f;
            Host.Run(0.5f);
            Assert.Equal(100f, head.GetBlendShapeWeight(2));
            Host.Run(1);
            Assert.InRange(head.GetBlendShapeWeight(2), 84, 87);

            // A negative value moves to blend shape 3 at once, so -0.5 gives 50 there and clears
            // shape 2 in the same call; after 0.5 s shape 3 is near 30, and after 1.5 s both are
            // 0.
            expressions.Happiness = -0.5f;
            Assert.Equal((50f, 0f), (head.GetBlendShapeWeight(3), head.GetBlendShapeWeight(2)));
            Host.Run(0.5f);
            Assert.InRange(head.GetBlendShapeWeight(3), 29, 31);
            Host.Run(1);
            Assert.Equal((0f, 0f), (head.GetBlendShapeWeight(3), head.GetBlendShapeWeight(2)));
        }

        [Fact]
        public void FootstepsPlayInTurnWithoutOverlapAndGiantStepsInGiantMode()
        {
            GameSettings.LoadSettings(GameID.QuateVia);
            MapScreen map = Host.Build<MapScreen>();
            PlayerAvatar avatar = BuildPlayerAvatar(new PlayerAvatarSettings(7));
            // Each step clip is 22050 samples at 44100 Hz, so half a second long; the giant clip
            // lasts one second.
            AudioClip[] steps = { AudioClip.Create("Step1", 22050, 1, 44100, false), AudioClip.Create("Step2", 22050, 1, 44100, false) };
            // The audio component is put on the avatar's root; after two frames it is expected on
            // the model instance instead, carrying the same step clips.
            AvatarAnimationAudio rootAudio = avatar.gameObject.AddComponent<AvatarAnimationAudio>();
            rootAudio.footStepAudio = steps;
            rootAudio.giantStepAudio = AudioClip.Create("Giant", 44100, 1, 44100, false);
            Host.Frame();
            Host.Frame();

            Assert.Null(avatar.GetComponent<AvatarAnimationAudio>());
            AvatarAnimationAudio audio = avatar.ModelInstance.GetComponent<AvatarAnimationAudio>();
            Assert.Equal(steps, audio.footStepAudio);
            // Only the SoundEngine's audio sources that are playing count.
            AudioSource[] Playing() => SoundEngine.Instance.GetComponents<AudioSource>().Where(s => s.isPlaying).ToArray();

            // The second call comes while Step1 still plays and starts nothing. After 0.6 s Step1
            // has ended and the next call plays Step2, so steps take turns through the array.
            audio.FootStepBegin(0);
            audio.FootStepBegin(0);
            Assert.Equal(new[] { "Step1" }, Playing().Select(s => s.clip.name));
            Host.Run(0.6f);
            audio.FootStepBegin(0);
            Assert.Equal(new[] { "Step2" }, Playing().Select(s => s.clip.name));

            // In giant mode each call plays the giant clip even while another sound plays, so two
            // calls give two Giant sources beside the still-running Step2.
            map.GiantMode = true;
            audio.FootStepBegin(0);
            audio.FootStepBegin(0);
            Assert.Equal(new[] { "Step2", "Giant", "Giant" }, Playing().Select(s => s.clip.name));
        }

        [Fact]
        public void AvatarLookAtTargetAimsHeadAndLeftHandWithTheirWeights()
        {
            // A bare Animator with the component, a target and a left-hand goal is enough; one
            // frame lets the component take the Animator and pass its values on.
            var model = new GameObject("Model", typeof(Animator));
            var target = new GameObject("Target");
            target.transform.position = new Vector3(0, 1.5f, 5);
            var hand = new GameObject("Hand");
            hand.transform.position = new Vector3(1, 2, 3);
            hand.transform.rotation = Quaternion.Euler(0, 90, 0);
            AnimatorLookAtTarget look = model.AddComponent<AnimatorLookAtTarget>();
            look.target = target.transform;
            look.leftHandIKTarget = hand.transform;
            look.leftHandIKWeight = 0.5f;
            look.lookAtWeight = 0.8f;

            Host.Frame();
            Animator animator = model.GetComponent<Animator>();
            Assert.Same(animator, look.animator);
            AssertNear(new Vector3(0, 1.5f, 5), animator.lookAtPosition);
            Assert.Equal(0.8f, animator.lookAtWeight);
            // The hand goal's position and rotation are copied, the one leftHandIKWeight serves as
            // both weights, and the right hand keeps weight 0.
            AssertNear(new Vector3(1, 2, 3), animator.GetIKPosition(AvatarIKGoal.LeftHand));
            Assert.Equal(Quaternion.Euler(0, 90, 0), animator.GetIKRotation(AvatarIKGoal.LeftHand));
            Assert.Equal((0.5f, 0.5f), (animator.GetIKPositionWeight(AvatarIKGoal.LeftHand), animator.GetIKRotationWeight(AvatarIKGoal.LeftHand)));
            Assert.Equal(0f, animator.GetIKPositionWeight(AvatarIKGoal.RightHand));
        }

        [Fact]
        public void APressOnTheGroundWalksTheAvatarThereUnderTheHighlighter()
        {
            // The camera is 10 units above x 5 and looks straight down, so a screen point maps to
            // a single ground point.
            var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            camera.transform.position = new Vector3(5, 10, 0);
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            // The wrapper and the ground are built inactive so the avatar and target have their
            // fields before they wake.
            var wrapper = new GameObject("Avatar Facing Wrapper");
            wrapper.SetActive(false);
            AvatarAIPath avatar = new GameObject("Avatar") { layer = 8 }.AddComponent<AvatarAIPath>();
            avatar.transform.SetParent(wrapper.transform, false);
            var finished = new List<Pathfinding.Path>();
            avatar.PathFinishedListener += finished.Add;

            var ground = new GameObject("Ground");
            ground.SetActive(false);
            ground.transform.position = new Vector3(0, -0.5f, 0);
            // A 20 by 1 by 20 box centred at y -0.5 has its top face at y 0, where the press
            // lands.
            ground.transform.localScale = new Vector3(20, 1, 20);
            ground.AddComponent<BoxCollider>();
            ClickableAvatarTarget target = ground.AddComponent<ClickableAvatarTarget>();
            target.avatar = avatar;
            // An instance of this highlighter prefab is expected under the ground after a press.
            target.highlightPrefab = Host.BuildAsset(typeof(MeshRenderer), "Highlight").gameObject.AddComponent<ClickHighlighter>();
            wrapper.SetActive(true);
            ground.SetActive(true);
            Host.Frame();

            // The wrapper is scaled after waking; within 0.2 s the avatar's speed must read 6.
            wrapper.transform.localScale = new Vector3(2, 2, 2);
            Host.Run(0.2f);
            Assert.Equal(6f, avatar.speed);

            // While the button is held, the highlighter shows at the pressed ground point,
            // parented to the ground, and becomes the avatar's target.
            Input.mousePosition = camera.GetComponent<Camera>().WorldToScreenPoint(new Vector3(5, 0, 2));
            Input.SetMouseButton(0, true);
            Host.Frame();
            ClickHighlighter highlight = Object.FindObjectOfType<ClickHighlighter>();
            Assert.True(highlight.Highlighting);
            Assert.Same(ground.transform, highlight.transform.parent);
            Assert.Same(highlight.transform, avatar.target);
            AssertNear(new Vector3(5, 0, 2), highlight.transform.position);

            // The path does not finish while the button is held; on release the highlight turns
            // off and the avatar must end within endReachedDistance of the point within 2 s.
            Host.Run(0.5f);
            Assert.Empty(finished);
            Input.SetMouseButton(0, false);
            Host.Frame();
            Assert.False(highlight.Highlighting);
            Assert.True(Host.RunUntil(() => finished.Count > 0, 2));
            Assert.True((avatar.transform.position - new Vector3(5, 0, 2)).magnitude <= avatar.endReachedDistance);
        }

        [Fact]
        public void DefaultItemsGiveEachSlotsDefaultForBoysAndGirls()
        {
            Assert.Equal(DefaultItems.DEFAULT_HAIR_MALE, DefaultItems.GetDefaultSlotItemID(AvatarSlot.hair, Gender.boy));
            Assert.Equal(DefaultItems.DEFAULT_HAIR_FEMALE, DefaultItems.GetDefaultSlotItemID(AvatarSlot.hair, Gender.girl));
            foreach (Gender gender in new[] { Gender.boy, Gender.girl })
            {
                Assert.Equal(DefaultItems.DEFAULT_FEET, DefaultItems.GetDefaultSlotItemID(AvatarSlot.feet, gender));
                Assert.Equal(DefaultItems.DEFAULT_HANDS, DefaultItems.GetDefaultSlotItemID(AvatarSlot.hands, gender));
                Assert.Equal(DefaultItems.DEFAULT_PANTS, DefaultItems.GetDefaultSlotItemID(AvatarSlot.pants, gender));
                Assert.Equal(DefaultItems.DEFAULT_SHIRT, DefaultItems.GetDefaultSlotItemID(AvatarSlot.shirt, gender));
                // A slot value outside the enum gives -1 for either gender.
                Assert.Equal(-1, DefaultItems.GetDefaultSlotItemID((AvatarSlot)99, gender));
            }
        }
    }
}
