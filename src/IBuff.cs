/// <summary>
/// A buff held by a BuffController.
/// </summary>
public interface IBuff
{
    /// <summary>
    /// A unique buff is not added while one of its type is held.
    /// </summary>
    bool IsUnique { get; }

    /// <summary>
    /// A disposable buff is cleared and removed on its first use.
    /// </summary>
    bool IsDisposable { get; }

    BuffController buffController { get; set; }

    void OnGetBuff();

    void OnClearBuff();
}
