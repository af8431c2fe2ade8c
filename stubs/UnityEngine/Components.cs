// Stand-in for the Unity engine: the built-in components the game's scripts use. They hold their
// state and nothing more: nothing is drawn or heard, and bodies only move by their velocity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;
        /// <summary>The size of the host's screen in pixels.</summary>
        public int pixelWidth = 1920, pixelHeight = 1080;
        private Matrix4x4? projection;

        /// <summary>The scene's camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        public Matrix4x4 projectionMatrix
        {
            get => projection ?? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
            set => projection = value;
        }

        /// <summary>Maps screen pixels to world units through the orthographic view.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var m = projectionMatrix;
            var eye = transform.position;
            return new Vector3(eye.x + (position.x / pixelWidth * 2 - 1 - m.m03) / m.m00, eye.y + (position.y / pixelHeight * 2 - 1 - m.m13) / m.m11, eye.z + position.z);
        }
    }

    public class Renderer : Behaviour
    {
        public Bounds bounds { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Sprite : Object
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;

        /// <summary>Nothing is animated here.</summary>
        public void Play(string stateName)
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public enum ForceMode2D
    {
        Impulse
    }

    /// <summary>Moves by its velocity each fixed step; no gravity and no collisions. Mass is 1.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType;
        public float drag;

        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;

        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode) => AddForce(force, mode);

        public void MovePosition(Vector2 position) => transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class EdgeCollider2D : Collider2D
    {
    }

    public class Joint2D : Behaviour
    {
    }

    public class HingeJoint2D : Joint2D
    {
    }

    public class SpringJoint2D : Joint2D
    {
        public Rigidbody2D connectedBody;
        public bool autoConfigureDistance = true;
        public float distance;
        public float dampingRatio;
    }

    /// <summary>What the host hands to OnCollisionEnter2D/Stay2D: the other collider and its object.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D collider)
        {
            this.collider = collider;
        }

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D a, Collider2D b)
        {
            ignored.Add((a, b));
            ignored.Add((b, a));
        }

        public static bool GetIgnoreCollision(Collider2D a, Collider2D b) => ignored.Contains((a, b));

        /// <summary>The enabled colliders whose box (position ± BoxCollider2D.size / 2; a point for
        /// other shapes) comes within the radius of the point.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c =>
            {
                var half = c is BoxCollider2D box ? box.size * 0.5f : new Vector2(0, 0);
                var dx = Math.Max(Math.Abs(c.transform.position.x - point.x) - half.x, 0);
                var dy = Math.Max(Math.Abs(c.transform.position.y - point.y) - half.y, 0);
                return c.enabled && dx * dx + dy * dy <= radius * radius;
            }).ToArray();
        }
    }

    public static class Resources
    {
        /// <summary>One Sprite per image file in the Resources/&lt;path&gt;/ folder beside the program.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.png").OrderBy(f => f).ToArray() : new string[0];
            return files.Select(f => (T)(Object)new Sprite { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public RectTransform rectTransform => (RectTransform)transform;
    }
}
