// Stand-in for the Unity engine's renderers, sprites, 2D lights and the Animator, written from this
// project's calls. They keep their state; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank placeholder for a sprite; only its name is kept.</summary>
    public sealed class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    /// <summary>
    /// The part of an animator controller the Animator plays: for each trigger, how long its clip lasts and
    /// the animation event, a method name, sent to the animated object when the clip has played.
    /// </summary>
    public sealed class RuntimeAnimatorController : Object
    {
        internal readonly Dictionary<string, (float length, string eventFunction)> clips = new Dictionary<string, (float, string)>();

        public void AddClip(string trigger, float length, string eventFunction)
        {
            clips[trigger] = (length, eventFunction);
        }
    }

    public sealed class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [System.NonSerialized] private string playing;
        [System.NonSerialized] private float elapsed;

        public void SetTrigger(string name)
        {
            if (runtimeAnimatorController == null || !runtimeAnimatorController.clips.ContainsKey(name)) return;
            playing = name;
            elapsed = 0f;
        }

        /// <summary>Plays in game time while the object is active.</summary>
        private void Update()
        {
            if (playing == null) return;
            elapsed += Time.deltaTime;
            var (length, eventFunction) = runtimeAnimatorController.clips[playing];
            if (elapsed < length) return;
            playing = null;
            if (eventFunction != null) Host.SendMessage(gameObject, eventFunction);
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class Light2D : Behaviour
    {
        public float pointLightOuterRadius = 1f;
    }
}
