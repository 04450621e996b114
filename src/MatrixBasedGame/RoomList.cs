using System.Collections.Generic;
using UnityEngine;

namespace MatrixBasedGame
{
    [CreateAssetMenu(fileName = "RoomList", menuName = "Content/RoomList")]
    public class RoomList : ScriptableObject
    {
        /// <summary>
        /// A room is offered from the stage it is listed at onwards.
        /// </summary>
        [System.Serializable]
        public class RoomOnStage
        {
            public int stage;
            public RoomConfig room;
        }

        public List<RoomOnStage> Rooms = new List<RoomOnStage>();
    }
}
