/*
 * Spawns the Fireworks resource below the main camera, at zero height and depth.
 */
using UnityEngine;

public class FireworksStarter : MonoBehaviour
{
	public void StartFireworks()
	{
		Instantiate(Resources.Load("Fireworks"), new Vector3(Camera.main.transform.position.x, 0, 0), Quaternion.identity);
	}
}
