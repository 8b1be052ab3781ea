// Stand-in for Unity's engine: scenes by build index; loading one clears the scene and raises sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement;

/// <summary>
/// A loaded scene, known by its build index.
/// </summary>
public struct Scene
{
    internal Scene(int buildIndex) => this.buildIndex = buildIndex;

    public int buildIndex { get; }
}

/// <summary>
/// How a scene is loaded; LoadScene always loads Single.
/// </summary>
public enum LoadSceneMode
{
    Single,
    Additive
}

/// <summary>
/// Loads scenes; the host builds a scene's objects in its sceneLoaded handler.
/// </summary>
public static class SceneManager
{
    private static Scene activeScene;

    public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

    public static Scene GetActiveScene() => activeScene;

    /// <summary>
    /// At once: destroys (with OnDestroy) every root not kept by DontDestroyOnLoad, makes the
    /// scene active and raises sceneLoaded.
    /// </summary>
    public static void LoadScene(int sceneBuildIndex)
    {
        foreach (GameObject root in Host.roots.ToArray())
        {
            if (!root.kept)
            {
                Host.DestroyNow(root);
            }
        }
        activeScene = new Scene(sceneBuildIndex);
        sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single);
    }

    internal static void Reset()
    {
        activeScene = default;
        sceneLoaded = null;
    }
}
