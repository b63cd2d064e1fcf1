// Stand-in for Unity's ParticleSystem : plain, it keeps its module settings and its play state (a non-looping system stops after its duration plus lifetime) and emits nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemGradientMode
    {
        Color = 0,
        RandomColor = 4
    }

    public enum ParticleSystemStopAction
    {
        None = 0,
        Disable = 1,
        Destroy = 2,
        Callback = 3
    }

    public enum ParticleSystemStopBehavior
    {
        /// <summary>
        /// Unity also has StopEmittingAndClear, with value 0, which this stub lacks.
        /// </summary>
        StopEmitting = 1
    }

    public partial class ParticleSystem : Component
    {
        // Settings live here; the module structs read and write them, as Unity's do.
        internal float duration = 5f;
        internal bool loop = true;
        internal bool playOnAwake = true;
        internal ParticleSystemStopAction stopAction;
        internal MinMaxCurve startLifetime = 5f;
        internal MinMaxCurve startSpeed = 5f;
        internal MinMaxCurve startRotation;
        internal MinMaxGradient startColor = Color.white;
        internal MinMaxCurve rateOverTime = 10f;
        internal MinMaxCurve velocityX;
        internal MinMaxCurve velocityY;

        [System.NonSerialized] bool playing;
        [System.NonSerialized] bool paused;
        [System.NonSerialized] float playStart;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        public bool isPlaying => playing && !paused && !Ended;

        /// <summary>
        /// Time spent paused still counts here, so a system paused past duration plus lifetime is
        /// already over when it resumes, while Unity's pause freezes the system's own clock; for
        /// example, with duration 5 and lifetime 5, a system played at time 0 ends at time 10
        /// however long it was paused.
        /// </summary>
        bool Ended => !loop && Time.time - playStart >= duration + startLifetime.constantMax;

        // Play On Awake starts the system each time it is enabled; disabling ends it quietly.
        void OnEnable()
        {
            if (playOnAwake)
            {
                Play(false);
            }
        }

        void OnDisable()
        {
            playing = false;
            paused = false;
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            if (paused)
            {
                paused = false;
            }
            else if (!isPlaying)
            {
                playStart = Time.time;
            }
            playing = true;
            ParticleSystemTicker.Watch(this);
            ForChildren(withChildren, ps => ps.Play(false));
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            bool was = playing || paused;
            playing = false;
            paused = false;
            ForChildren(withChildren, ps => ps.Stop(false, stopBehavior));
            // The stop action runs at once, as there are no live particles to wait for, where
            // Unity runs it only after the last particles have died; stopBehavior is only passed
            // on to the children.
            if (was)
            {
                Stopped();
            }
        }

        void ForChildren(bool withChildren, System.Action<ParticleSystem> action)
        {
            if (!withChildren || gameObject == null)
            {
                return;
            }
            foreach (var ps in GetComponentsInChildren<ParticleSystem>())
            {
                if ((object)ps != this)
                {
                    action(ps);
                }
            }
        }

        // The stop action, as Unity runs it once the system has finished.
        internal void Stopped()
        {
            playing = false;
            if (gameObject == null)
            {
                return;
            }
            switch (stopAction)
            {
                case ParticleSystemStopAction.Callback:
                    Messages.Send(gameObject, "OnParticleSystemStopped", null);
                    break;
                case ParticleSystemStopAction.Disable:
                    gameObject.SetActive(false);
                    break;
                case ParticleSystemStopAction.Destroy:
                    Destroy(gameObject);
                    break;
            }
        }

        internal bool CheckEnded()
        {
            if (!playing)
            {
                return true;
            }
            if (Ended)
            {
                Stopped();
                return true;
            }
            return false;
        }

        public partial struct MinMaxCurve
        {
            public float constantMin { get; set; }
            public float constantMax { get; set; }

            public MinMaxCurve(float constant)
            {
                constantMin = constant;
                constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }

            public float constant
            {
                get => constantMax;
                set
                {
                    constantMin = value;
                    constantMax = value;
                }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public partial struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get; set; }

            public MinMaxGradient(Color color)
            {
                mode = ParticleSystemGradientMode.Color;
                colorMin = color;
                colorMax = color;
                gradient = null;
            }

            public Color color
            {
                get => colorMax;
                set
                {
                    colorMin = value;
                    colorMax = value;
                }
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        public partial struct MainModule
        {
            readonly ParticleSystem ps;

            internal MainModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public MinMaxCurve startSpeed { get => ps.startSpeed; set => ps.startSpeed = value; }
            public MinMaxCurve startRotation { get => ps.startRotation; set => ps.startRotation = value; }
            // 2D systems rotate about z: the same setting as startRotation.
            public MinMaxCurve startRotationZ { get => ps.startRotation; set => ps.startRotation = value; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
        }

        public partial struct EmissionModule
        {
            readonly ParticleSystem ps;

            internal EmissionModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public MinMaxCurve rateOverTime { get => ps.rateOverTime; set => ps.rateOverTime = value; }
        }

        public partial struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;

            internal VelocityOverLifetimeModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public MinMaxCurve x { get => ps.velocityX; set => ps.velocityX = value; }
            public MinMaxCurve y { get => ps.velocityY; set => ps.velocityY = value; }
        }
    }

    public partial class ParticleSystemRenderer : Renderer
    {
        public float velocityScale { get; set; }
    }

    // Hidden per-frame watcher that ends non-looping systems and runs their stop action.
    internal sealed partial class ParticleSystemTicker : MonoBehaviour
    {
        static ParticleSystemTicker instance;
        static readonly List<ParticleSystem> running = new List<ParticleSystem>();

        internal static void Watch(ParticleSystem ps)
        {
            if (instance == null)
            {
                var go = new GameObject("[ParticleSystemTicker]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<ParticleSystemTicker>();
            }
            if (!running.Contains(ps))
            {
                running.Add(ps);
            }
        }

        void Update()
        {
            foreach (var ps in running.ToArray())
            {
                if (ps == null || ps.CheckEnded())
                {
                    running.Remove(ps);
                }
            }
        }

        void OnDestroy()
        {
            running.Clear();
            instance = null;
        }
    }
}
