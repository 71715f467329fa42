using UnityEngine;

/// <summary>Marks an object the automated test robot may click, and how likely it is picked.</summary>
public class TestRobotClickable : MonoBehaviour
{
    public float ClickProbability { get; set; } = 1;
}
