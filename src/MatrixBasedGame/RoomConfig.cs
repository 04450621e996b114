using UnityEngine;

namespace MatrixBasedGame
{
    [CreateAssetMenu(fileName = "RoomConfig", menuName = "Content/RoomConfig")]
    public class RoomConfig : ScriptableObject
    {
        public Sprite icon;
        public Sprite centerIcon;
        /// <summary>
        /// Positive adds coins, negative is a price.
        /// </summary>
        public int cost;
        public GameObject roomPrefab;
    }
}
