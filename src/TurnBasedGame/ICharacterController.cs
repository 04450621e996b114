/*
 * Controller contract: actions for a given frame, running a frame's actions, and the recorded
 * action lists.
 */
using System.Collections.Generic;

namespace TurnBasedGame
{
    public interface ICharacterController
    {
        List<IGameAction> GetActionsInFrame(int frame);
        void FixedUpdateController(List<IGameAction> actionsInFrame);
        List<List<IGameAction>> GetRecordedActions();
    }
}
