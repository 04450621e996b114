/*
 * An action that runs on a character and can copy itself.
 */
namespace TurnBasedGame
{
    public interface IGameAction
    {
        void Execute(IGameCharacter character);
        IGameAction Clone();
    }
}
