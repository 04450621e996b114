/*
 * What a controlled character exposes: its transform and game object, movement, light shooting and
 * controller assignment.
 */
using UnityEngine;

namespace TurnBasedGame
{
    public interface IGameCharacter
    {
        Transform transform { get; }
        GameObject gameObject { get; }
        void Move(Vector2 movement);
        void LightShoot(Vector2 direction);
        void SetController(ICharacterController controller);
    }
}
