/*
 * Animates one character sprite part each frame and decides whether it is drawn. Input comes from
 * the local input controller, or, for network-controlled parts, from the AxisRaw fields written by
 * CharacterBody. That input feeds the Animator's IsWalking, InputX and InputY parameters. The view
 * direction is read back from those Animator values and announced through a static event.
 * Visibility follows a per-direction Render flag, and network-controlled parts glide toward
 * ServerPosition.
 */
using System;
using UnityEngine;

namespace Character
{
    public class Movement : MonoBehaviour
    {
        private Animator Animator;

        public float AxisRawHorizontal;
        public float AxisRawVertical;
        public Vector3 ServerPosition;
        public bool IsNetworkControled;
        public ViewDirection CurrentViewDirection;

        public delegate void ViewDirectionChangedHandler(object sender, EventArgs e);
        /// <summary>
        /// The event is static, so one subscription hears direction changes from every Movement
        /// instance.
        /// </summary>
        public static event ViewDirectionChangedHandler OnViewDirectionChange;

        public bool RenderUp = true;
        public bool RenderLeft = true;
        public bool RenderRight = true;
        public bool RenderDown = true;

        /// <summary>
        /// These are the values the Render flags return to when SetRendererActive(true) is called.
        /// </summary>
        public bool renderUpInit = true;
        public bool renderLeftInit = true;
        public bool renderRightInit = true;
        public bool renderDownInit = true;

        public float LerpValue = 4;

        private void Awake()
        {
            Animator = GetComponent<Animator>();
        }

        public void SetRendererActive(bool active)
        {
            if (active)
            {
                RenderUp = renderUpInit;
                RenderLeft = renderLeftInit;
                RenderRight = renderRightInit;
                RenderDown = renderDownInit;
            }
            else
            {
                RenderUp = false;
                RenderLeft = false;
                RenderRight = false;
                RenderDown = false;
            }
        }

        private void Update()
        {
            Vector2 axisRaw;
            if (IsNetworkControled)
            {
                axisRaw = new Vector2(AxisRawHorizontal, AxisRawVertical);
            }
            else
            {
                axisRaw = Game.GameManager.InputController.GetMovementVector();
            }

            // Zero input keeps the last InputX and InputY, so an idle part still faces its last
            // direction.
            if (axisRaw != Vector2.zero)
            {
                Animator.SetBool("IsWalking", true);
                Animator.SetFloat("InputX", axisRaw.x);
                Animator.SetFloat("InputY", axisRaw.y);
                UpdateCurrentViewDirection();
            }
            else
            {
                Animator.SetBool("IsWalking", false);
            }

            // Only the branch for the current direction runs. With Unknown, none runs and the
            // renderer keeps its previous state.
            if (CurrentViewDirection == ViewDirection.Up)
            {
                if (RenderUp)
                {
                    GetComponent<SpriteRenderer>().enabled = true;
                }
                else
                {
                    GetComponent<SpriteRenderer>().enabled = false;
                }
            }

            if (CurrentViewDirection == ViewDirection.Down)
            {
                if (RenderDown)
                {
                    GetComponent<SpriteRenderer>().enabled = true;
                }
                else
                {
                    GetComponent<SpriteRenderer>().enabled = false;
                }
            }

            if (CurrentViewDirection == ViewDirection.Left)
            {
                if (RenderLeft)
                {
                    GetComponent<SpriteRenderer>().enabled = true;
                }
                else
                {
                    GetComponent<SpriteRenderer>().enabled = false;
                }
            }

            if (CurrentViewDirection == ViewDirection.Right)
            {
                if (RenderRight)
                {
                    GetComponent<SpriteRenderer>().enabled = true;
                }
                else
                {
                    GetComponent<SpriteRenderer>().enabled = false;
                }
            }

            if (IsNetworkControled)
            {
                interpolate();
            }
        }

        /// <summary>
        /// Each frame the part covers a fraction Time.deltaTime * LerpValue of the remaining gap.
        /// At 60 fps with LerpValue 4 that fraction is about 0.067, so the part moves roughly 7% of
        /// the distance per frame and eases in rather than snapping.
        /// </summary>
        private void interpolate()
        {
            transform.position = Vector3.Lerp(transform.position, ServerPosition, Time.deltaTime * LerpValue);
        }

        /// <summary>
        /// The network axes are cleared first so a network-controlled Update does not start walking
        /// again right away. Then idle facing values are set from the direction.
        /// </summary>
        public void Turn(ViewDirection viewDirection)
        {
            AxisRawHorizontal = 0;
            AxisRawVertical = 0;

            Vector2 axisRaw = ViewDirectionHelper.GetAxisRaw(viewDirection);

            Animator.SetBool("IsWalking", false);
            Animator.SetFloat("InputX", axisRaw.x);
            Animator.SetFloat("InputY", axisRaw.y);
            UpdateCurrentViewDirection();
        }

        public void UpdateCurrentViewDirection()
        {
            // The direction is derived from Animator values rather than raw input, so Turn and
            // walking share one path. The event fires only when the direction actually changes.
            var viewDirection = ViewDirectionHelper.GetViewDirection(Animator.GetFloat("InputX"), Animator.GetFloat("InputY"));
            if (viewDirection != CurrentViewDirection)
            {
                CurrentViewDirection = viewDirection;
                OnViewDirectionChange?.Invoke(this, null);
            }
        }
    }
}
