/*
 * Drives a layered character sprite made of seven parts: eyes, head, hair, body, torso, legs and
 * feet. Each part carries its own Movement and ReSkinAnimation components. Sprite sheets are
 * chosen per part from skin indices, and a part whose skin is 0 is hidden. Server position updates
 * move the Rigidbody2D directly and give each part a target position and axis input, which the
 * part's Movement then animates toward. Repeated identical positions are collapsed: the first
 * repeat sends a stop with zero axes, and later repeats are ignored until the position changes.
 */
using UnityEngine;

namespace Character
{
    public class CharacterBody : MonoBehaviour
    {
        public GameObject Eyes;
        public GameObject Head;
        public GameObject Hair;
        public GameObject Body;
        public GameObject Torso;
        public GameObject Legs;
        public GameObject Feet;

        /// <summary>
        /// Both start at float.MaxValue so the first server position never counts as a repeat.
        /// </summary>
        private float lastX = float.MaxValue;
        private float lastY = float.MaxValue;

        private Rigidbody2D Rigidbody;

        private bool stoppedMoving;

        private void Start()
        {
            Rigidbody = GetComponent<Rigidbody2D>();
        }

        public void Init()
        {
            // The body is fetched here as well, so Init does not depend on Start having already
            // run.
            Rigidbody = GetComponent<Rigidbody2D>();

            SetViewDirection(ViewDirection.Down);
        }

        /// <summary>
        /// Toggles every part's Movement component, which stops or resumes its animation, its
        /// per-frame visibility update and its interpolation together.
        /// </summary>
        public void SetMovementEnabled(bool enabled)
        {
            Eyes.GetComponent<Movement>().enabled = enabled;
            Head.GetComponent<Movement>().enabled = enabled;
            Hair.GetComponent<Movement>().enabled = enabled;
            Body.GetComponent<Movement>().enabled = enabled;
            Torso.GetComponent<Movement>().enabled = enabled;
            Legs.GetComponent<Movement>().enabled = enabled;
            Feet.GetComponent<Movement>().enabled = enabled;
        }

        /// <summary>
        /// Eyes, hair and body take their sheet directly and are never hidden. The other four go
        /// through SetSpriteSheet, where skin 0 hides the part. SkinTorso drives the Torso object
        /// through EquipmentPart.Body.
        /// </summary>
        public void SetSpriteSheets(SkinData skinData)
        {
            Eyes.GetComponent<ReSkinAnimation>().SpriteSheetName = skinData.SkinEyes.ToString();
            Hair.GetComponent<ReSkinAnimation>().SpriteSheetName = skinData.SkinHair.ToString();
            Body.GetComponent<ReSkinAnimation>().SpriteSheetName = skinData.SkinBody.ToString();

            SetSpriteSheet(Equipment.EquipmentPart.Head, skinData.SkinHead);
            SetSpriteSheet(Equipment.EquipmentPart.Body, skinData.SkinTorso);
            SetSpriteSheet(Equipment.EquipmentPart.Legs, skinData.SkinLegs);
            SetSpriteSheet(Equipment.EquipmentPart.Feet, skinData.SkinFeet);
        }
        public void SetSpriteSheet(Equipment.EquipmentPart equipmentPart, int skin)
        {
            GameObject gameObject;
            switch (equipmentPart)
            {
                // Enum values other than the four handled below have nothing to reskin and are
                // ignored.
                default:
                    return;
                case Equipment.EquipmentPart.Head:
                    gameObject = Head;
                    break;
                case Equipment.EquipmentPart.Body:
                    gameObject = Torso;
                    break;
                case Equipment.EquipmentPart.Legs:
                    gameObject = Legs;
                    break;
                case Equipment.EquipmentPart.Feet:
                    gameObject = Feet;
                    break;
            }

            // Skin 0 hides the part, but the sheet name is still set, to "0".
            if (skin == 0)
            {
                setSpriteRendererEnabled(gameObject, false);
            }
            else
            {
                setSpriteRendererEnabled(gameObject, true);
            }
            gameObject.GetComponent<ReSkinAnimation>().SpriteSheetName = skin.ToString();
        }

        public void UpdateServerPosition(float x, float y, ViewDirection viewDirection)
        {
            // Trace: a first call at (1, 2) moves normally. A second call at (1, 2) forces
            // Unknown, so the axes stay zero and the parts stop walking. A third identical call
            // returns at once.
            if (x == lastX && y == lastY)
            {
                if(stoppedMoving)
                {
                    return;
                }
                
                viewDirection = ViewDirection.Unknown;
                stoppedMoving = true;
            }
            else
            {
                stoppedMoving = false;
            }

            lastX = x;
            lastY = y;

            float axisRawHorizontal = 0, axisRawVertical = 0;
            switch (viewDirection)
            {
                case ViewDirection.Down:
                    axisRawVertical = -1;
                    break;
                case ViewDirection.Up:
                    axisRawVertical = +1;
                    break;
                case ViewDirection.Left:
                    axisRawHorizontal = -1;
                    break;
                case ViewDirection.Right:
                    axisRawHorizontal = +1;
                    break;
            }

            UpdateServerPosition(x, y, axisRawHorizontal, axisRawVertical);
        }

        /// <summary>
        /// The Rigidbody moves to the exact position, while each part only receives a target, which
        /// Movement.Update lerps the part toward when it is network-controlled. Each part gets its
        /// own fixed vertical offset above y.
        /// </summary>
        public void UpdateServerPosition(float x, float y, float axisRawHorizontal, float axisRawVertical)
        {
            Rigidbody.MovePosition(new Vector2(x, y));

            setServerPosition(Body, x, y, axisRawHorizontal, axisRawVertical);
            setServerPosition(Head, x, y + 0.159998f, axisRawHorizontal, axisRawVertical);
            setServerPosition(Hair, x, y + 0.159998f, axisRawHorizontal, axisRawVertical);
            setServerPosition(Torso, x, y + 0.159998f, axisRawHorizontal, axisRawVertical);
            setServerPosition(Eyes, x, y + 0.159999f, axisRawHorizontal, axisRawVertical);
            setServerPosition(Legs, x, y + 0.1599993f, axisRawHorizontal, axisRawVertical);
            setServerPosition(Feet, x, y + 0.159999f, axisRawHorizontal, axisRawVertical);
        }

        public void SetViewDirection(ViewDirection viewDirection)
        {
            setViewDirection(Body, viewDirection);
            setViewDirection(Head, viewDirection);
            setViewDirection(Hair, viewDirection);
            setViewDirection(Torso, viewDirection);
            setViewDirection(Eyes, viewDirection);
            setViewDirection(Legs, viewDirection);
            setViewDirection(Feet, viewDirection);
        }

        private void setViewDirection(GameObject gameObject, ViewDirection viewDirection)
        {
            gameObject.GetComponent<Movement>().Turn(viewDirection);
        }

        private void setServerPosition(GameObject gameObject, float x, float y, float axisRawHorizontal, float axisRawVertical)
        {
            Movement movement = gameObject.GetComponent<Movement>();
            movement.ServerPosition = new Vector3(x, y, 0);
            movement.AxisRawHorizontal = axisRawHorizontal;
            movement.AxisRawVertical = axisRawVertical;
        }

        /// <summary>
        /// Disabling the Renderer alone would not last, because Movement.Update re-enables the
        /// SpriteRenderer every frame from its Render flags. SetRendererActive clears or restores
        /// those flags as well.
        /// </summary>
        private void setSpriteRendererEnabled(GameObject gameObject, bool enabled)
        {
            if (gameObject == null)
            {
                return;
            }

            Renderer renderer = gameObject.GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.enabled = enabled;
            }
            gameObject.GetComponent<Movement>().SetRendererActive(enabled);
        }
    }
}
