/*
 * Sets up the test player in Awake, before any component's Start runs.
 */
using UnityEngine;
using QuateVia.player;

public class InitTestPlayer : MonoBehaviour
{
    private void Awake()
    {
        PlayerHandler.SetTestPlayer();
    }
}
