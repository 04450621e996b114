using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TurnBasedGame
{
/// <summary>
/// Reads live input each physics step, runs it, and records every frame's action list for later
/// replay by a ComputerController.
/// </summary>
public class PlayerController :ICharacterController
{
    private IGameCharacter controlledCharacter;


    private List<List<IGameAction>> recordedActions = new List<List<IGameAction>>();
    private int lastKeyShotFrame = -1;
    public PlayerController(IGameCharacter character) 
    {
        this.controlledCharacter = character;
        character.SetController(this);
    }

    public List<IGameAction> GetActionsInFrame(int i) {
        var currentActions = new List<IGameAction>();

        float currentHor = Input.GetAxisRaw("Horizontal");
        float currentVer = Input.GetAxisRaw("Vertical");
        Vector2 input = new Vector2(currentHor, currentVer);

        if (input != Vector2.zero) {
            var moveAction = new MoveAction(input.normalized);
            currentActions.Add(moveAction);
        }

        // GetKeyDown can miss presses in frames without a fixed step, and a press fires at the first
        // step of its frame only, while the held mouse button fires every step; clicks over UI are
        // ignored.
        bool keyShot = (Input.GetKeyDown(KeyCode.F) || Input.GetKeyDown(KeyCode.Space)) && lastKeyShotFrame != Time.frameCount;
        if ((keyShot || Input.GetMouseButton(0)) && !EventSystem.current.IsPointerOverGameObject() ) {
            if (keyShot) lastKeyShotFrame = Time.frameCount;
            // The depth between camera and character is dropped before normalizing.
            var shootDir = ((Vector2)(Camera.main.ScreenToWorldPoint(Input.mousePosition) - controlledCharacter.transform.position)).normalized;
            var lightShootAction = new LightShootAction(shootDir);
            currentActions.Add(lightShootAction);
        }

        // An idle entry keeps the recorded list aligned one to one with frames.
        if (currentActions.Count == 0) {
            currentActions.Add(new IdleAction());
        }

        return currentActions;
    }

    public void FixedUpdateController(List<IGameAction> actionsInFrame) {
        foreach (var action in actionsInFrame) {
            action.Execute(controlledCharacter);
        }

        // Copy of the list, so a later change to the caller's list does not alter what was
        // recorded.
        recordedActions.Add(new List<IGameAction>(actionsInFrame));
    }

    public List<List<IGameAction>> GetRecordedActions()
    {
        return recordedActions;
    }

}


/// <summary>
/// Replays a recorded list by frame index; it records nothing, so GetRecordedActions returns the
/// list it was given.
/// </summary>
public class ComputerController :ICharacterController
{
    private IGameCharacter controlledCharacter;

    // Recorded actions for each frame
    private List<List<IGameAction>> actionsToReplay;
    

    public ComputerController(IGameCharacter character, List<List<IGameAction>> actionsToReplay) 
    {
        this.controlledCharacter = character;
        this.actionsToReplay = actionsToReplay;
        character.SetController(this);
    }

    public List<IGameAction> GetActionsInFrame(int currentFrame) {
        // Ensure we do not go beyond the recorded actions
        if (currentFrame >= actionsToReplay.Count)
            return new List<IGameAction>();

        return actionsToReplay[currentFrame];
    }

    public void FixedUpdateController(List<IGameAction> actionsInFrame) {
        // Execute the action for the current frame
        foreach (var action in actionsInFrame) {
            action.Execute(controlledCharacter);
        }

    }

    public List<List<IGameAction>> GetRecordedActions()
    {
        return actionsToReplay;
    }
}
}
