using UnityEngine;

namespace PG
{
    /// <summary>
    /// Holds a card's glow prefab.
    /// </summary>
    public class PrefabManager : MonoBehaviour
    {
        public GameObject prefab;
    }
}
