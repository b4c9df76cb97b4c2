/// <summary>
/// Languages of the game. The names are the keys of the I18N content sets, and the order is the
/// order of the language dropdown.
/// </summary>
public enum Language
{
    Chinese,
    English
}
