/*
 * Paints every vertex of the attached MeshFilter's mesh one uniform color, picked at Start from a
 * random color helper. Assigning color32 repaints the mesh only when the new value differs from
 * the stored one.
 */
using QuateVia;
using UnityEngine;

public class RandomMeshColor : MonoBehaviour
{
    private Color32 _color32;

    public Color32 color32
    {
        get
        {
            return _color32;
        }
        set
        {
            if (value.Equals(_color32))
            {
                return;
            }
            _color32 = value;
            SetMeshColor();
        }
    }

    private void SetMeshColor()
    {
        var meshFilter = GetComponent<MeshFilter>();
        var mesh = meshFilter.mesh;
        // The array is sized to vertexCount so each vertex gets exactly one entry.
        var tempColors = new Color32[mesh.vertexCount];
        for (var i = 0; i < mesh.vertexCount; i++)
        {
            tempColors[i] = _color32;
        }
        mesh.colors32 = tempColors;
    }

    // Use this for initialization
    private void Start()
    {
        color32 = QuateVia.ingame.RandomItemColors.GetNiceRandomColor();
    }
}
