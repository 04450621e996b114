/*
 * Whose turn it is: the main character's or the enemy's.
 */
namespace TurnBasedGame
{
    public enum GameState
    {
        MainCharacterTurn,
        EnemyCharacterTurn
    }
}
