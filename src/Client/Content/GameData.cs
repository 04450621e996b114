using UnityEngine;

namespace Client.Content
{
    [CreateAssetMenu(fileName = "GameData", menuName = "Content/GameData")]
    public class GameData : ScriptableObject
    {
        public float iterationTime = 10f;
        public int coins = 0;
        public float timerMultiplier = 2f;
        public int enemyShootCharges = 10;
        public float girlRadius = 3f;
        public int iterCost = 2;
        public int fearProgress = 3;

        public RuntimeGameData CreateRuntimeCopy()
        {
            var copy = new RuntimeGameData();
            copy.ResetToOrigin(this);
            return copy;
        }
    }
}
