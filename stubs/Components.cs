// Stand-in for the Unity engine: the components the game's scripts use, with only the members that
// they and the example call. Nothing is drawn or heard; a sound played is printed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material[] materials;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() { System.Console.WriteLine("sound: " + clip.name); }

        public void PlayOneShot(AudioClip clip, float volumeScale) { System.Console.WriteLine("sound: " + clip.name); }
    }

    public class Collision
    {
        public GameObject gameObject { get; private set; }

        public Collision(GameObject gameObject) { this.gameObject = gameObject; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return GameObject.all.Where(go => go.activeSelf).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }

    public struct AnimatorStateInfo
    {
        private string state;

        public float normalizedTime { get; private set; }

        public AnimatorStateInfo(string state, float normalizedTime) { this.state = state; this.normalizedTime = normalizedTime; }

        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        // The scene's controller: the state that each trigger leads to, and the length of its clip.
        public readonly Dictionary<string, (string state, float length)> triggers = new Dictionary<string, (string, float)>();
        private string state = "";
        private float length = 1f;
        internal float time;

        public void SetTrigger(string name)
        {
            if (triggers.TryGetValue(name, out var target))
            {
                (state, length) = target;
                time = 0f;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state, time / length); }

        public bool IsInTransition(int layerIndex) { return false; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Image : Behaviour
    {
    }
}
