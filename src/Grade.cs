/// <summary>
/// Settlement grade, best first; the grade sprite is named "Grade_" plus the name.
/// </summary>
public enum Grade
{
    A,
    B,
    C,
    D,
    F
}
