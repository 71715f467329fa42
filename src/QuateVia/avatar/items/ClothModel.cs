using UnityEngine;

namespace QuateVia.avatar.items
{
    /// <summary>A rigged cloth mesh that fits the avatar's skeleton.</summary>
    public class ClothModel : MonoBehaviour
    {
    }
}
