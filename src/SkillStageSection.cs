/// <summary>
/// Sections of a skill stage; the values index SkillStage.Clip, and Count is its length.
/// </summary>
public enum SkillStageSection
{
    Prepare,
    Release,
    Later,
    Count
}
