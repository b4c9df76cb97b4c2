/// <summary>
/// Kind of tool a combo judgment is made for; only named as a parameter type of
/// ComboBase.ComboJudgment and ComboNumber, which no caller reaches, so it has no values yet.
/// </summary>
public enum ToolType
{
}
