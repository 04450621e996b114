/*
 * Inspector-made asset of three death circle values: speed, back speed and lifetime.
 */
using UnityEngine;

namespace TurnBasedGame
{
    [CreateAssetMenu(fileName = "DeathCircleData", menuName = "Content/DeathCircleData")]
    public class DeathCircleData : ScriptableObject
    {
        public float speed = 5f;
        public float backSpeed = 50f;
        public float lifetime = 5f;
    }
}
