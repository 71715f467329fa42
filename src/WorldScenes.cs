using System;
using UnityEngine;

/// <summary>
/// Used to gather info about possible scenes to load as worlds in the game loop.
/// </summary>
[CreateAssetMenu]
public class WorldScenes : ScriptableObject
{
    /// <summary>
    /// Only the asset names are read, and they are used as scene names for loading.
    /// </summary>
    public UnityEngine.Object[] sceneAssets;
}
