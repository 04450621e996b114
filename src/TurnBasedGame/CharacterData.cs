/*
 * Inspector-made asset of character stats: name, maximum health, reload time and move speed.
 */
using UnityEngine;

namespace TurnBasedGame
{
    [CreateAssetMenu(fileName = "CharacterData", menuName = "Content/CharacterData")]
    public class CharacterData : ScriptableObject
    {
        public string characterName;
        public int maxHealth = 1;
        public float reloadTime = 1f;
        public float moveSpeed = 5f;
    }
}
