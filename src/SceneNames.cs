/*
 * Holds the lobby scene's name, which Scenes.Load compares against.
 */
namespace Assets.Scripts.Common_Scripts
{
    public static class SceneNames
    {
        public const string MainMenu = "MainMenu";
    }
}
