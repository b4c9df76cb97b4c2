/// <summary>
/// A stage names its successor through NextStageIndex, and holds up to Count clips indexed by
/// SkillStageSection.
/// </summary>
public class SkillStage
{
    /// <summary>
    /// 当前动作的编码
    /// </summary>
    public int StageIndex;
    /// <summary>
    /// 下一个动作的编码。
    /// </summary>
    public int NextStageIndex;
    /// <summary>
    /// 当前的动作片段
    /// 数组中的三个片段，依次表示对应动作的前摇，发动，后摇。
    /// </summary>
    public SkillClip[] Clip = new SkillClip[(int)SkillStageSection.Count];


    /// <summary>
    /// 构造动作
    /// </summary>
    /// <param name="StageIndex">当前动作ID</param>
    /// <param name="NextStageIndex">下一个动作ID</param>
    /// <param name="pre">动作前摇的片段。</param>
    /// <param name="release">动作发动的片段。</param>
    /// <param name="later">动作后摇的片段。</param>
    public SkillStage(int StageIndex, int NextStageIndex, SkillClip pre, SkillClip release, SkillClip later)
    {
        this.StageIndex = StageIndex;
        this.NextStageIndex = NextStageIndex;
        // The Prepare, Release and Later values must be below SkillStageSection.Count to fit the
        // array. Null clips are stored as given.
        Clip[(int)SkillStageSection.Prepare] = pre;
        Clip[(int)SkillStageSection.Release] = release;
        Clip[(int)SkillStageSection.Later] = later;
    }
    private SkillStage() { }
}
