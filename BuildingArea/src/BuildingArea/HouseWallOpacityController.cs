using System.Collections;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace BuildingArea
{
    /// <summary>
    /// Fades the wall tilemap to 55% opacity while something is inside the trigger and back to
    /// fully opaque when it leaves.
    /// </summary>
    public class HouseWallOpacityController : MonoBehaviour
    {
        public TilemapRenderer tilemapRenderer;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            StartCoroutine(FadeTo(0.55f, 1f));
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            StartCoroutine(FadeTo(1f, 1f));
        }

        /// <summary>
        /// Each fade starts from the current alpha. A fade started on enter is not stopped on exit,
        /// so two running coroutines can both write the colour until the older one ends. The loop
        /// ends before t reaches 1, so the target is written once it ends.
        /// </summary>
        private IEnumerator FadeTo(float aValue, float aTime)
        {
            float alpha = tilemapRenderer.material.color.a;
            for (float t = 0f; t < 1f; t += Time.deltaTime / aTime)
            {
                Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t));
                tilemapRenderer.material.color = newColor;
                yield return null;
            }
            tilemapRenderer.material.color = new Color(1, 1, 1, aValue);
        }
    }
}
