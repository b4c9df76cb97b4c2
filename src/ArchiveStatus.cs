/// <summary>
/// What loading did to a saved data object: read as it was, upgraded from an older version, or
/// rebuilt from defaults.
/// </summary>
public enum ArchiveStatus
{
    Normal,
    Update,
    Rebuild
}
