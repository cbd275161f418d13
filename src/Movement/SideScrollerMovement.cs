/*
 * Horizontal player movement. The x component of Move input is stored, FixedUpdate turns it into
 * velocity along x, and Update flips the sprite and feeds the animator's Speed. The input wrapper
 * comes from InputReceiver, whose Awake runs first.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace Movement
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(SpriteRenderer))]
    public class SideScrollerMovement : InputReceiver, IMovement
    {
        #region Fields

        [SerializeField]
        private float speed;

        private Rigidbody2D rb;

        private Animator animator;

        private SpriteRenderer spriteRenderer;

        private float movement;

        #endregion

        #region Properties
        #endregion

        #region Methods

        protected override void Awake()
        {
            base.Awake();

            rb = GetComponent<Rigidbody2D>();
            animator = GetComponent<Animator>();
            spriteRenderer = GetComponent<SpriteRenderer>();

            // Only x is kept: a stick at (0.5, 0.8) with speed 4 gives velocity (2, 0).
            input.Gameplay.Move.performed += ctx => movement = ctx.ReadValue<Vector2>().x;
            input.Gameplay.Move.canceled += _ => movement = 0;
        }

        private void Update()
        {
            // Facing is left unchanged when input stops, so the sprite keeps looking the way it
            // last moved.
            if (movement != 0)
            {
                spriteRenderer.flipX = movement < 0;
            }

            animator.SetFloat("Speed", Mathf.Abs(movement));
        }

        private void FixedUpdate()
        {
            // The whole velocity is replaced each physics step, so any vertical velocity is set to
            // 0.
            rb.velocity = Vector2.right * (movement * speed);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            // Stops the body and sets Speed to 0, so it neither drifts nor keeps animating while
            // disabled.
            rb.velocity = Vector2.zero;

            animator.SetFloat("Speed", 0);
        }

        #endregion
    }
}
