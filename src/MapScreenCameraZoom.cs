/*
 * Moves the main camera into a close view of the player avatar and back. ZoomIn records the
 * camera's position, rotation, field of view and near clip plane, then tweens toward the avatar;
 * ZoomOut tweens back to the recorded values. ZoomIn must run first, and a second ZoomIn before
 * ZoomOut replaces the recorded state with the camera's current one.
 */
using UnityEngine;
using QuateVia.avatar;
using Prime31.GoKitLite;

public class MapScreenCameraZoom : MonoBehaviour
{
	Camera cam;
	float fov;
	float nearClip;

	Vector3 position;
	Quaternion rotation;

	GameObject playerAvatar;

	void Awake()
	{
		cam = Camera.main;
		playerAvatar = PlayerAvatar.FindActivePlayerAvatar();
	}

	[ContextMenu("ZoomIn")]
	public void ZoomIn(float zoomTime = 1f)
	{
		fov = cam.fieldOfView;
		nearClip = cam.nearClipPlane;

		position = cam.transform.position;
		rotation = cam.transform.rotation;

		Vector3 avatarPosition = Vector3.zero;
		if (playerAvatar != null)
		{
			avatarPosition = playerAvatar.transform.position;
		}

		// The camera stays at least 7 units in front of the avatar and never goes above z = -8: an
		// avatar at z 0 gives -8, and one at z -3 gives -10.
		float posZ = Mathf.Min(avatarPosition.z - 7, -8f);

		var target = new Vector3(avatarPosition.x, 4, posZ);
		var rot = new Vector3(0.7f, 0f, 0f);
		cam.nearClipPlane = 1f;

		GoKitLite.instance.positionTo(cam.transform, zoomTime, target, false).setEaseFunction(GoKitLiteEasing.Quartic.EaseInOut);
		GoKitLite.instance.rotationTo(cam.transform, zoomTime, rot, false).setEaseFunction(GoKitLiteEasing.Back.EaseIn);
        GoKitLite.instance.propertyTween(
            new FloatTweenProperty
                (cam, "fieldOfView", 60, false), zoomTime).setEaseFunction(GoKitLiteEasing.Exponential.EaseIn);
	}

	[ContextMenu("ZoomOut")]
	public void ZoomOut(float zoomTime = 1f, QuateVia.DefaultDelegate closeListener = null)
	{
		var tween = GoKitLite.instance.positionTo(cam.transform, zoomTime, position, false).setEaseFunction(GoKitLiteEasing.Quartic.EaseInOut);
		GoKitLite.instance.rotationTo(cam.transform, zoomTime, rotation.eulerAngles, false).setEaseFunction(GoKitLiteEasing.Back.EaseOut);
        GoKitLite.instance.propertyTween(
            new FloatTweenProperty
                (cam, "fieldOfView", fov, false), zoomTime).setEaseFunction(GoKitLiteEasing.Exponential.EaseOut);

        // Restoring the near clip plane and calling the listener wait for the position tween only.
        tween.setCompletionHandler((trans) => {
            cam.nearClipPlane = nearClip;
            closeListener?.Invoke();
        });
	}
}
