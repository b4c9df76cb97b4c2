using UnityEngine.Playables;

/// <summary>
/// Set-up of one timeline that TimelineManager plays.
/// </summary>
public interface ITimeline
{
    /// <summary>
    /// Update mode given to a newly created director.
    /// </summary>
    DirectorUpdateMode UpdateMode { get; }

    /// <summary>
    /// Binds the director before it plays, with the arguments given to Play.
    /// </summary>
    void Set(PlayableDirector playable, params object[] args);
}
