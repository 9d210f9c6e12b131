/*
 * Stand-in for Unity's assets and rendering components as plain holders of their state: Sprite,
 * AnimationClip/AnimationEvent, Animation (Play raises the clip's events through SendMessage at their
 * times), Animator, Renderer, SpriteRenderer, SpriteMask, Camera, Canvas. Nothing is drawn.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, new Vector3(1, 1, 0));
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        private readonly List<AnimationEvent> _events = new List<AnimationEvent>();

        public float length { get; set; }

        public AnimationEvent[] events => _events.ToArray();

        public void AddEvent(AnimationEvent evt) { _events.Add(evt); }
    }

    public class Animation : Behaviour
    {
        private static readonly List<Animation> Playing = new List<Animation>();
        private float _time;
        private List<AnimationEvent> _pending;

        public AnimationClip clip;

        public bool isPlaying => Playing.Contains(this);

        public bool Play()
        {
            _time = 0;
            _pending = clip == null ? new List<AnimationEvent>() : clip.events.OrderBy(e => e.time).ToList();
            if (!Playing.Contains(this))
                Playing.Add(this);
            return true;
        }

        public void Stop() { Playing.Remove(this); }

        internal static void Tick()
        {
            foreach (var a in Playing.ToList())
            {
                if (a._destroyed || !a.gameObject.activeInHierarchy)
                {
                    Playing.Remove(a);
                    continue;
                }
                a._time += Time.deltaTime;
                while (a._pending.Count > 0 && a._pending[0].time <= a._time)
                {
                    var e = a._pending[0];
                    a._pending.RemoveAt(0);
                    StandIn.SendMessage(a.gameObject, e.functionName, null);
                }
                if (a._pending.Count == 0 && a._time >= (a.clip == null ? 0 : a.clip.length))
                    Playing.Remove(a);
            }
        }
    }

    public class Animator : Behaviour
    {
        public static int StringToHash(string name) { return name.GetHashCode(); }

        /// <summary>
        /// Ignores both arguments in this stub, unlike Unity, which stores the parameter for the
        /// controller.
        /// </summary>
        public void SetInteger(int id, int value) { }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// Settable and true by default in this stub, while in Unity it is read-only and true only
        /// while some camera renders the renderer.
        /// </summary>
        public bool isVisible { get; set; } = true;

        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, new Vector3(1, 1, 0));
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        public Color color { get; set; } = Color.white;
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }

        public float alphaCutoff { get; set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        public float fieldOfView { get; set; } = 60;
    }

    public class Canvas : Behaviour
    {
    }
}
