// Stand-in for Unity's built-in components the game touches: Camera, Canvas, CanvasGroup, ParticleSystem,
// Animator, LineRenderer and AudioSource. They keep state only; nothing is rendered, animated or heard.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField]
        private float m_OrthographicSize = 5f;

        // The first enabled Camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.ActiveObjects())
                {
                    if (go.tag == "MainCamera")
                    {
                        Camera camera = (Camera)go.FindComponent(typeof(Camera));
                        if ((object)camera != null && camera.enabled)
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }
    }

    public sealed class Canvas : Behaviour
    {
        [SerializeField]
        private Camera m_Camera;
        [SerializeField]
        private string m_SortingLayerName = "Default";
        [SerializeField]
        private int m_SortingOrder;
        [SerializeField]
        private bool m_OverrideSorting;

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }

    public sealed class ParticleSystem : Component
    {
        [SerializeField]
        private float m_Duration = 5f;
        private bool playing;

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get { return system.m_Duration; }
                set { system.m_Duration = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        /// <summary>
        /// Stays true from Play until Stop because the duration is never counted down. In Unity, a
        /// non-looping system stops playing once its duration and its particles have run out.
        /// </summary>
        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    // Parameters are accepted and dropped: no animation runs here.
    public sealed class Animator : Behaviour
    {
        public void SetBool(string name, bool value)
        {
        }

        public void SetTrigger(string name)
        {
        }
    }

    public sealed class LineRenderer : Component
    {
        [SerializeField]
        private Vector3[] m_Positions = new Vector3[2];
        private Material material_;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }

        // Per renderer, as Unity's .material is.
        public Material material
        {
            get
            {
                if ((object)material_ == null)
                {
                    material_ = new Material();
                    material_.name = "Default-Line (Instance)";
                }
                return material_;
            }
            set { material_ = value; }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;
        [SerializeField]
        private bool m_Mute;
        [SerializeField]
        private bool m_Loop;
        private bool playing;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        // True from Play until Stop (clips have no length here).
        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>
        /// Ignores the clip, unlike Unity, which plays it once on top of whatever the source is
        /// already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
