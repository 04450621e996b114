/*
 * Tests PlayerController and ComputerController against Puppet. In each FixedUpdate, Puppet asks
 * its controller for that step's actions, hands them back through FixedUpdateController, and notes
 * each Move and LightShoot call with its step number. The constructor builds an event system, a
 * main camera at z −10, a plain Button object and the puppet at (1, 1). The player test changes
 * keys and the pointer between frames, then compares the recording with the noted calls. The
 * computer test replays a hand-made three-step recording.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class ControllerTests : Rig
{
    /// <summary>The test's own character: asks its controller each physics step, as the game's characters do, and notes what it is told.</summary>
    public class Puppet : MonoBehaviour, IGameCharacter
    {
        public readonly List<string> calls = new List<string>();
        public ICharacterController controller;
        private int step;

        public void Move(Vector2 movement) => calls.Add($"{step} move {movement}");
        public void LightShoot(Vector2 direction) => calls.Add($"{step} shoot {direction}");
        public void SetController(ICharacterController controller) => this.controller = controller;

        private void FixedUpdate()
        {
            if (controller == null) return;
            // Gets the actions for the current step number and passes them straight back to the
            // same controller to act on, then moves on to the next step.
            controller.FixedUpdateController(controller.GetActionsInFrame(step));
            step++;
        }
    }

    private Puppet hero;
    private GameObject button;

    public ControllerTests()
    {
        Host.Build(() =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var camera = new GameObject("MainCamera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 0f, -10f);
            button = new GameObject("Button");
            hero = new GameObject("Hero").AddComponent<Puppet>();
            hero.transform.position = new Vector3(1f, 1f, 0f);
        });
    }

    /// <summary>
    /// Gives the type names of a step's actions without "Action", joined by "+". For example, a
    /// move and a shot give "Move+LightShoot".
    /// </summary>
    private static string Kinds(List<IGameAction> actions) => string.Join("+", actions.Select(a => a.GetType().Name.Replace("Action", "")));

    [Fact]
    public void ThePlayerRecordsEveryStepIdleIncludedWithUnitMovesAndShotsOffTheUiOnly()
    {
        var player = new PlayerController(hero);
        Host.Frame();
        Host.Press(KeyCode.W);
        Host.Press(KeyCode.D);
        // W and D together give a diagonal move of unit length, (0.71, 0.71).
        Host.Frame();
        Host.Release(KeyCode.W);
        // From the hero at (1, 1) to the pointer at (4, 5) is (3, 4), which is five long, so shots
        // go along (0.6, 0.8).
        Host.PointAt(new Vector2(4f, 5f));
        Host.Press(KeyCode.F);
        Host.Frame();
        Host.Release(KeyCode.D);
        // F is still held during this frame, yet the step records Idle, so a key that stays down
        // does not shoot again.
        Host.Frame();
        Host.Release(KeyCode.F);
        Host.Press(KeyCode.Mouse0);
        Host.Frame();
        Host.Hover(button);
        // The last frame points over the button and records Idle.
        Host.Frame();

        // Six frames give six recorded steps, and the puppet's step numbers line up with them.
        // Idle steps 0, 3 and 5 call nothing.
        Assert.Equal(new[] { "Idle", "Move", "Move+LightShoot", "Idle", "LightShoot", "Idle" }, player.GetRecordedActions().Select(Kinds));
        Assert.Equal(new[] { "1 move (0.71, 0.71)", "2 move (1.00, 0.00)", "2 shoot (0.60, 0.80)", "4 shoot (0.60, 0.80)" }, hero.calls);

        var mine = new List<IGameAction> { new IdleAction() };
        player.FixedUpdateController(mine);
        mine.Add(new MoveAction(new Vector2(0f, 1f)));
        // The last recorded step still holds only Idle after the caller's list has grown, so the
        // player keeps its own copy.
        Assert.Equal("Idle", Kinds(player.GetRecordedActions().Last()));
    }

    [Fact]
    public void TheComputerReplaysARecordingStepByStepAndNothingPastItsEnd()
    {
        var recording = new List<List<IGameAction>>
        {
            new List<IGameAction> { new MoveAction(new Vector2(-1f, 0f)) },
            new List<IGameAction> { new IdleAction() },
            new List<IGameAction> { new MoveAction(new Vector2(0f, 1f)), new LightShootAction(new Vector2(1f, 0f)) },
        };
        var computer = new ComputerController(hero, recording);
        Frames(6);

        // Only steps 0 and 2 act. The idle step 1 and steps 3 to 5, which lie past the three-entry
        // recording, make no calls.
        Assert.Equal(new[] { "0 move (-1.00, 0.00)", "2 move (0.00, 1.00)", "2 shoot (1.00, 0.00)" }, hero.calls);
        Assert.Empty(computer.GetActionsInFrame(3));
        // Unlike the player, the computer hands back the recording's own list instead of a copy.
        Assert.Same(recording[2], computer.GetActionsInFrame(2));
    }
}
