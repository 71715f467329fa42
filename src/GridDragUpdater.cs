using UnityEngine;

/// <summary>Drags a grid by touch; the shop names it only in a handler it never subscribes.</summary>
public class GridDragUpdater : MonoBehaviour
{
}
