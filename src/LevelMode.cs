/// <summary>
/// Difficulty of a level. The names are also keys ("Easy", "Normal", "Hard") into the per-mode
/// values of the config tables.
/// </summary>
public enum LevelMode
{
    Easy,
    Normal,
    Hard
}
