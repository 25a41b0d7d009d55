// Stand-in for the Corgi Engine platformer kit (MoreMountains.Tools, MoreMountains.CorgiEngine): the
// singleton, input, a character that walks, a controller with gravity and landing, and level bounds.
// The kit can't be had here; this lets the scripts run.
using System;
using UnityEngine;

namespace MoreMountains.Tools
{
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        /// <summary>The live T in the scene, else a new GameObject with a T.</summary>
        public static T Instance => FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
    }
}

namespace MoreMountains.CorgiEngine
{
    public class InputManager : Tools.Singleton<InputManager>
    {
        protected Vector2 _primaryMovement = Vector2.zero;
        public Vector2 PrimaryMovement => _primaryMovement;

        protected virtual void Awake() { }
        protected virtual void Start() { InitializeButtons(); InitializeAxis(); }
        /// <summary>
        /// Update does nothing here, and Start and the two initializers only zero PrimaryMovement;
        /// the Corgi InputManager fills it from the player's input each frame.
        /// </summary>
        protected virtual void Update() { }
        protected virtual void LateUpdate() { }
        protected void InitializeButtons() => _primaryMovement = Vector2.zero;
        protected void InitializeAxis() => _primaryMovement = Vector2.zero;
    }

    public class Character : MonoBehaviour
    {
        public enum FacingDirections { Left, Right }

        public float WalkSpeed = 6;
        public bool IsFacingRight { get; protected set; } = true;
        protected CorgiController _controller;

        protected virtual void Awake() => _controller = GetComponent<CorgiController>();

        /// <summary>Walks: the horizontal force is the input's x times the walk speed.</summary>
        protected virtual void Update() => _controller.SetHorizontalForce(InputManager.Instance.PrimaryMovement.x * WalkSpeed);

        public virtual void Face(FacingDirections direction) => IsFacingRight = direction == FacingDirections.Right;

        public virtual void RespawnAt(Transform spawnPoint, FacingDirections facingDirection)
        {
            transform.position = spawnPoint.position;
            Face(facingDirection);
        }
    }

    public class CorgiControllerState
    {
        public bool IsCollidingBelow;
        public bool IsFalling;
    }

    public class CorgiController : MonoBehaviour
    {
        public float Gravity = -30;
        [NonSerialized] public CorgiControllerState State = new CorgiControllerState();
        protected Vector2 _speed;

        public void SetForce(Vector2 force)
        {
            SetHorizontalForce(force.x);
            SetVerticalForce(force.y);
        }

        public void SetHorizontalForce(float x) => _speed.x = x;
        public virtual void SetVerticalForce(float y) => _speed.y = y;

        /// <summary>Gravity, then the move; lands on the top of a solid box collider under it.</summary>
        protected virtual void Update()
        {
            _speed.y += Gravity * Time.deltaTime;
            var box = GetComponent<BoxCollider2D>().bounds;
            var move = _speed * Time.deltaTime;
            float bottom = box.min.y + move.y;
            State.IsCollidingBelow = false;
            foreach (var ground in Engine.Colliders())
            {
                if (ground.isTrigger || ground.gameObject == gameObject)
                    continue;
                var g = ground.bounds;
                // Only a downward move onto the top of a solid box is stopped here; walls and
                // ceilings do not block, unlike Corgi's controller, which also checks sideways and
                // upward.
                if (_speed.y <= 0 && box.min.y >= g.max.y - 0.01f && bottom <= g.max.y
                    && box.min.x + move.x < g.max.x && g.min.x < box.max.x + move.x)
                {
                    bottom = g.max.y;
                    move.y = g.max.y - box.min.y;
                    _speed.y = 0;
                    State.IsCollidingBelow = true;
                }
            }
            State.IsFalling = !State.IsCollidingBelow && _speed.y < 0;
            transform.position += (Vector3)move;
        }
    }

    public class CharacterLevelBounds : MonoBehaviour
    {
        public enum BoundsBehavior { Nothing, Constrain, Kill }

        public BoundsBehavior Top = BoundsBehavior.Constrain;
        public BoundsBehavior Bottom = BoundsBehavior.Kill;
        public BoundsBehavior Left = BoundsBehavior.Constrain;
        public BoundsBehavior Right = BoundsBehavior.Constrain;

        protected Character _character;
        protected CorgiController _controller;
        protected BoxCollider2D _boxCollider;
        protected Bounds _bounds;

        public virtual void Start()
        {
            _character = GetComponent<Character>();
            _controller = GetComponent<CorgiController>();
            _boxCollider = GetComponent<BoxCollider2D>();
        }

        /// <summary>Each side that the collider crosses gets its behaviour, with the position that keeps it inside.</summary>
        protected virtual void LateUpdate()
        {
            var b = _boxCollider.bounds;
            Vector2 p = transform.position;
            if (b.max.y > _bounds.max.y)
                ApplyBoundsBehavior(Top, p + new Vector2(0, _bounds.max.y - b.max.y));
            if (b.min.y < _bounds.min.y)
                ApplyBoundsBehavior(Bottom, p + new Vector2(0, _bounds.min.y - b.min.y));
            if (b.min.x < _bounds.min.x)
                ApplyBoundsBehavior(Left, p + new Vector2(_bounds.min.x - b.min.x, 0));
            if (b.max.x > _bounds.max.x)
                ApplyBoundsBehavior(Right, p + new Vector2(_bounds.max.x - b.max.x, 0));
        }

        protected virtual void ApplyBoundsBehavior(BoundsBehavior behavior, Vector2 constrainedPosition)
        {
            // Only Constrain acts here; Kill, the default for Bottom, leaves the character alone,
            // whereas in Corgi it kills the character.
            if (behavior == BoundsBehavior.Constrain)
                transform.position = constrainedPosition;
        }
    }
}
