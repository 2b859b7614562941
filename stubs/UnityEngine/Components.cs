// The Unity stand-in: the built-in components, assets and attributes that src/ uses. Nothing is
// drawn or heard: sprites and clips are blank placeholders, and collisions come from the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
    }

    public class Rigidbody2D : Component
    {
        Vector2 force;

        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        public Vector2 velocity { get; set; }

        public void AddForce(Vector2 force) => this.force += force;

        // A Dynamic body gains the forces added to it (mass 1, no gravity); every body moves by its velocity.
        internal void Step(float seconds)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
                velocity += force * seconds;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * seconds);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class Collision2D
    {
        // HOST: the collision as the other side's collider reports it.
        public Collision2D(Collider2D other) => collider = other;

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
        public bool enabled { get; set; } = true;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char c in name)
                hash = hash * 31 + c;
            return hash;
        }

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);

        public void SetFloat(int id, float value) => floats[id] = value;

        // HOST
        public float GetFloat(string name) => floats.TryGetValue(StringToHash(name), out float value) ? value : 0;
    }

    public class AudioSource : Behaviour
    {
        double playAt = double.MaxValue;

        public float volume { get; set; } = 1;
        public AudioClip clip { get; set; }

        // HOST: true once a play has begun.
        public bool isPlaying => Engine.realTime >= playAt;

        public void Play() => playAt = Engine.realTime;

        public void PlayOneShot(AudioClip clip) => playAt = Engine.realTime;

        public void PlayDelayed(float delay) => playAt = Engine.realTime + delay;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SelectionBase : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent) => type = requiredComponent;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
