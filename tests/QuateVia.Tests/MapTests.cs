/*
 * Tests three world components built through Host: BillboardPlane turning to the main camera,
 * RuntimeAvatarPrefab placing its model with a given local pose, and AnimatorLookAtTarget setting
 * the animator's look-at and left-hand IK. AssertNear compares vectors within 0.001, because
 * rotations in floats do not give exact values.
 */
using QuateVia.avatar;
using QuateVia.ingame.flashlight;
using QuateVia.map;
using UnityEngine;
using Xunit;

namespace QuateVia.Tests
{
    /// <summary>Objects of the 3D world: the map's billboards, the avatar's model and the flashlight avatar's IK.</summary>
    public class MapTests : EngineTest
    {
        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void BillboardPlaneTurnsTowardsTheMainCamera()
        {
            var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            camera.transform.position = new Vector3(0, 0, 0);
            var holder = new GameObject("Scene");
            // The holder is inactive while the plane is built, so facingCamera can be cleared and
            // the plane placed before activation, when it has to find the camera itself.
            holder.SetActive(false);
            BillboardPlane plane = Host.Build<BillboardPlane>(parent: holder.transform);
            plane.facingCamera = null;
            plane.transform.position = new Vector3(10, 0, 10);
            holder.SetActive(true);

            Host.Frame();
            Assert.Same(camera.GetComponent<Camera>(), plane.facingCamera);
            // Camera at the origin, plane at (10,0,10): forward points along the camera-to-plane
            // direction, (1,0,1) normalized.
            AssertNear(new Vector3(1, 0, 1).normalized, plane.transform.forward);
            camera.transform.position = new Vector3(20, 0, 10);
            Host.Frame();
            // Camera moved to (20,0,10): camera to plane is (-10,0,0), so forward becomes left.
            AssertNear(Vector3.left, plane.transform.forward);
            // Above the ground, under a camera higher still, it stays upright.
            plane.transform.position = new Vector3(10, 5, 10);
            camera.transform.position = new Vector3(20, 10, 10);
            Host.Frame();
            // The camera is 5 units higher than the plane, yet forward has no vertical part; the
            // height difference is ignored.
            AssertNear(Vector3.left, plane.transform.forward);
        }

        [Fact]
        public void RuntimeAvatarPrefabBuildsItsModelWithTheLocalPose()
        {
            RuntimeAvatarPrefab avatar = Host.Build<RuntimeAvatarPrefab>();
            avatar.transform.position = new Vector3(5, 0, 0);
            // Unity names the instantiated copy "Model(Clone)", which is how the model is found
            // below.
            avatar.modelPrefab = Host.BuildAsset(typeof(MeshRenderer), "Model").gameObject;
            avatar.runtimePosition = new Vector3(0, 1, 0);
            avatar.runtimeRotation = new Vector3(0, 90, 0);
            avatar.runtimeScale = 2;

            Host.Frame();
            Transform model = avatar.transform.Find("Model(Clone)");
            AssertNear(new Vector3(0, 1, 0), model.localPosition);
            AssertNear(new Vector3(0, 90, 0), model.localEulerAngles);
            AssertNear(new Vector3(2, 2, 2), model.localScale);
            // The world position is the parent's (5,0,0) plus the local (0,1,0); the parent has no
            // rotation or scale to change this.
            AssertNear(new Vector3(5, 1, 0), model.position);
        }

        [Fact]
        public void FlashlightLookAtTargetAimsHeadAndLeftHand()
        {
            // This object is linked to the component only by its name, yet the left-hand IK goal
            // takes its position and rotation.
            var ikPosition = new GameObject("FlashlightIKPosition");
            ikPosition.transform.position = new Vector3(1, 2, 3);
            ikPosition.transform.rotation = Quaternion.Euler(0, 90, 0);
            var look = Host.Build<QuateVia.ingame.flashlight.AnimatorLookAtTarget>();
            look.animator = look.gameObject.AddComponent<Animator>();
            // The target's position becomes the animator's look-at position.
            look.target.position = new Vector3(0, 1.5f, 5);

            Host.Frame();
            Animator animator = look.animator;
            AssertNear(new Vector3(0, 1.5f, 5), animator.lookAtPosition);
            Assert.Equal(1f, animator.lookAtWeight);
            AssertNear(new Vector3(1, 2, 3), animator.GetIKPosition(AvatarIKGoal.LeftHand));
            Assert.Equal(Quaternion.Euler(0, 90, 0), animator.GetIKRotation(AvatarIKGoal.LeftHand));
            // The left hand gets full position and rotation weights of 1.
            Assert.Equal((1f, 1f), (animator.GetIKPositionWeight(AvatarIKGoal.LeftHand), animator.GetIKRotationWeight(AvatarIKGoal.LeftHand)));
        }
    }
}
