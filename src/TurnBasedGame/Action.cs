/*
 * Three serializable commands that a controller applies to a character once per fixed step. Clone
 * builds a new command with the same fields.
 */
using UnityEngine;

namespace TurnBasedGame
{
    // Move action class
    [System.Serializable]
    public class MoveAction : IGameAction
    {
        public Vector2 direction;
        public float distance;

        public MoveAction(Vector2 direction, float distance = 1f)
        {
            this.direction = direction;
            this.distance = distance;
        }

        public void Execute(IGameCharacter character)
        {
            // Only direction times distance is passed on; the character then applies its own speed
            // and the fixed step.
            character.Move(direction * distance);
        }

        public IGameAction Clone()
        {
            return new MoveAction(direction, distance);
        }
    }

    [System.Serializable]
    public class LightShootAction : IGameAction
    {
        public Vector2 direction;
        public LightShootAction(Vector2 direction)
        {
            this.direction = direction;
        }

        public void Execute(IGameCharacter character)
        {
            character.LightShoot(direction);
        }

        public IGameAction Clone()
        {
            return new LightShootAction(direction);
        }
    }

    [System.Serializable]
    public class IdleAction : IGameAction
    {
        public IdleAction()
        {
        }

        /// <summary>
        /// Does nothing, so that an input-free step still leaves an entry in the recorded frame
        /// list.
        /// </summary>
        public void Execute(IGameCharacter character)
        {
        }

        public IGameAction Clone()
        {
            return new IdleAction();
        }
    }

    
}
