/// <summary>
/// What the scene is for. Spawn points and the exit are hidden InGame and visible in the Editor.
/// </summary>
public enum GameMode
{
    InGame,
    Editor
}
