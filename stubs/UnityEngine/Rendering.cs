// Stand-in for the Unity engine: camera, renderers, meshes, sprites, audio and animator. Nothing is
// drawn or heard: the output devices print one line each.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor = Color.black;
        public float orthographicSize = 5f;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    if (((Camera)o).tag == "MainCamera")
                    {
                        return (Camera)o;
                    }
                }
                return null;
            }
        }

        public static Camera current { get { return main; } }
    }

    /// <summary>No Behaviour, but with an enabled of its own.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }
    }

    public class Material : Object { }

    /// <summary>Blank art: only its bounds, one unit square unless set.</summary>
    public class Sprite : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0));
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.Print("Sound: " + (clip != null ? clip.name : gameObject.name));
        }

        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { Engine.Print("Animator " + gameObject.name + ": " + name); }
    }
}
