/*
 * Floor tile that eases its height toward a target on each UpdateTile call once AnimationDelay has
 * counted down; setting Usable picks the target, either the rest height or a point below it.
 */
using Prime31;
using UnityEngine;

public class TempleTile : MonoBehaviour
{
	public Transform tileMesh;

	public TempleTrialObject Item
	{
		get; set;
	}

	/// <summary>
	/// Rest position, using TileHeight instead of the current animated y.
	/// </summary>
	public Vector3 OriginalPos { get { return new Vector3(transform.position.x, TileHeight, transform.position.z); } }
	public float TileHeight { get; set; }
	public float AnimationDelay { get; set; }

	[SerializeField] private float movementSmoothing = 0.25f;
	[SerializeField] private float maxVelocity = 1.0f;
	private float currentVelocity = 0.0f;

	private bool usable = true;
	private float targetY = 0.0f;

	public bool Usable
	{
		get { return usable; }
		set
		{
			usable = value;
			// The int overload of Random.Range excludes 5, so with TileHeight at -0.2 an unusable
			// tile targets -3.2 or -4.2.
			targetY = value ? TileHeight : TileHeight - Random.Range(3, 5);
		}
	}

	public void UpdateTile()
	{
        // Wait before animating
        if (AnimationDelay > 0)
        {
			AnimationDelay -= Time.deltaTime;
			return;
		}

		Vector3 pos = transform.position;
		// Velocity persists between calls, and maxVelocity caps the speed.
		pos.y = Mathf.SmoothDamp(pos.y, targetY, ref currentVelocity, movementSmoothing, maxVelocity);
		transform.position = pos;
	}
}
