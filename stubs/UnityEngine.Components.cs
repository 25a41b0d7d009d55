// Stand-in for Unity's built-in components (UnityEngine): camera, animator, audio, sprites and the 2D
// box collider. Nothing is rendered or heard; sounds are written as lines.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>The first active camera.</summary>
        public static Camera main => Engine.Active().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>Orthographic: the screen's centre is the camera's x, y.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            var c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unit, c.y + (position.y - Screen.height / 2f) * unit, c.z + position.z);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        public bool IsName(string name) => m_name == name;
    }

    /// <summary>Parameters only: with no animator controller here, the state changes only through Play.</summary>
    public class Animator : Component
    {
        [NonSerialized] Dictionary<string, bool> m_parameters = new Dictionary<string, bool>();
        [NonSerialized] string m_state = "";

        public void SetBool(string name, bool value) => m_parameters[name] = value;
        public bool GetBool(string name) => m_parameters.GetValueOrDefault(name);
        public void SetTrigger(string name) => m_parameters[name] = true;
        public void Play(string stateName) => m_state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_name = m_state };
    }

    /// <summary>A silent placeholder clip.</summary>
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;

        public void Play() => Debug.Log("sound: " + clip.name + (loop ? " (loop)" : ""));
        public void PlayOneShot(AudioClip clip) => Debug.Log("sound: " + clip.name);
    }

    /// <summary>A blank placeholder sprite, one world unit square.</summary>
    public class Sprite : Object
    {
        public Rect rect = new Rect(0, 0, 100, 100);
        public float pixelsPerUnit = 100;
    }

    public class SpriteRenderer : Component
    {
        public int sortingOrder;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        public Bounds bounds => new Bounds(transform.position + (Vector3)offset, Vector3.Scale(size, transform.lossyScale));
    }
}
