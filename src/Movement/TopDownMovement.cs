/*
 * Free 2D player movement: the full Move vector is stored and applied as velocity in FixedUpdate,
 * while Update drives the moveX, moveY and isMoving animator parameters.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace Movement
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(Animator))]
    public class TopDownMovement : InputReceiver, IMovement
    {
        #region Fields

        [SerializeField]
        private float speed;

        private Rigidbody2D rb;

        private Animator animator;

        private Vector2 movement;

        #endregion

        #region Properties
        #endregion

        #region Methods

        protected override void Awake()
        {
            base.Awake();

            rb = GetComponent<Rigidbody2D>();
            animator = GetComponent<Animator>();

            input.Gameplay.Move.performed += ctx => movement = ctx.ReadValue<Vector2>();
            input.Gameplay.Move.canceled += _ => movement = Vector2.zero;
        }

        private void Update()
        {
            // Direction parameters change only while moving, so the last direction stays set when
            // idle.
            if (movement != Vector2.zero)
            {
                animator.SetFloat("moveX", movement.x);
                animator.SetFloat("moveY", movement.y);
            }

            animator.SetBool("isMoving", movement != Vector2.zero);
        }

        private void FixedUpdate()
        {
            // The input is not normalized: (0.7, 0.7) with speed 3 gives (2.1, 2.1), so the speed
            // scales with how far the stick is pushed.
            rb.velocity = movement * speed;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            // Clears the velocity so the body does not keep sliding while this component is
            // disabled.
            rb.velocity = Vector2.zero;
        }

        #endregion
    }
}
