// Stand-in for Unity's built-in components (Camera, AudioSource, Rigidbody2D, colliders,
// ParticleSystem, SpriteRenderer, Canvas, UI Text): plain state, no rendering, sound or physics.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float orthographicSize = 5;
        public Color backgroundColor;

        /// <summary>
        /// Unlike Unity, which returns the first enabled camera tagged MainCamera, this returns the
        /// camera on the first active object in creation order, with no tag check.
        /// </summary>
        public static Camera main => Engine.objects.Where(obj => obj.activeInHierarchy).Select(obj => obj.GetComponent<Camera>()).FirstOrDefault(camera => camera != null);
    }

    public class AudioSource : Component
    {
        public bool mute;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularDrag;
    }

    public class Collider2D : Component
    {
    }

    public class Collision2D
    {
        // Stand-in only: the host says what struck
        public Collision2D(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
    }

    public class ParticleSystem : Component
    {
        internal bool emitting;

        public EmissionModule emission => new EmissionModule { system = this };

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class SpriteRenderer : Component
    {
        private Material instance;

        // Each renderer gets its own material, as Unity's renderer.material does
        public Material material => instance ??= new Material();
    }

    public class Canvas : Component
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize = 40;
    }
}
