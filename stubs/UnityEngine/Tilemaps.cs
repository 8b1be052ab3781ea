// Stand-in for Unity's engine: the tilemap renderer.
namespace UnityEngine.Tilemaps;

/// <summary>
/// Draws a tilemap; the screen shows its material's alpha when below 1.
/// </summary>
public class TilemapRenderer : Renderer
{
}
