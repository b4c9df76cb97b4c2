/*
 * Backs a level-detail panel. LevelIDs, set from outside, together with LevelIndex picks a level,
 * and LevelMode picks the mode. OnValueChanged reads the saved score and candy from DataArchive
 * and the round count and candy maximum from LevelInfoTable, and writes the mode back to
 * LevelManager. UpdateProperties refreshes the localized description only when the mode or level
 * ID differs from the last poll. Both do nothing until LevelIDs is assigned.
 */
using UnityEngine;

public class LevelDetailVM : ViewModelBase
{
    public TBindableProperty<LevelMode> LevelMode { get; private set; } = new TBindableProperty<LevelMode>();
    public TBindableProperty<int> LevelIndex { get; private set; } = new TBindableProperty<int>();
    public TBindableProperty<(string, TMPro.TMP_FontAsset)> LevelDescription{ get; private set; } = new TBindableProperty<(string, TMPro.TMP_FontAsset)>(("", null));
    public TBindableProperty<string> LevelIndexText { get; private set; } = new TBindableProperty<string>("");
    public TBindableProperty<int> Round { get; private set; } = new TBindableProperty<int>();
    public TBindableProperty<int> HeightScore { get; private set; } = new TBindableProperty<int>();
    public TBindableProperty<int> LevelCandy { get; private set; } = new TBindableProperty<int>();
    public TBindableProperty<int> LevelMaxCandy { get; private set; } = new TBindableProperty<int>();
    public TBindableProperty<int> TotalCandy { get; private set; } = new TBindableProperty<int>();
    public int[] LevelIDs { get; set; }

    private LevelMode m_lastMode;
    private int m_lastLevelID;

    /// <summary>
    /// The panel starts on the first level, in the mode LevelManager currently holds.
    /// </summary>
    private void Awake()
    {
        this.LevelMode.Value = TMonoSingleton<LevelManager>.Instance.CurrentLevelMode;
        LevelIndex.Value = 0;
    }

    protected override void Start()
    {
        base.Start();
        UpdateInfo();
    }

    protected override void OnValueChanged()
    {
        if (LevelIDs == null) return;


        // Selecting a mode here changes LevelManager's current mode as well.
        TMonoSingleton<LevelManager>.Instance.CurrentLevelMode = this.LevelMode.Value;
        LevelModeData data = DataArchive.Instance.GetLevelState(LevelIDs[LevelIndex.Value], this.LevelMode.Value);
        HeightScore.Value = data.Score;
        LevelCandy.Value = data.CandyCount;
        // The candy maximum is read from the table's MaxHealth field.
        LevelMaxCandy.Value = CfgManager.Instance.GetTable<LevelInfoTable>().GetRecord(LevelIDs[LevelIndex.Value]).MaxHealth;
        // For level ID 3 the label is "1-3".
        LevelIndexText.Value = "1-" + LevelIDs[LevelIndex.Value];
        TotalCandy.Value = DataArchive.Instance.GetTotalCandyCount(this.LevelMode.Value);
        Round.Value = CfgManager.Instance.GetTable<LevelInfoTable>().GetRecord(LevelIDs[LevelIndex.Value]).TotalRound;
    }

    protected override void UpdateProperties()
    {
        if (LevelIDs == null) return;
        // The description is fetched again only when the mode or the selected level ID has changed
        // since the last fetch.
        if(m_lastMode != this.LevelMode.Value || m_lastLevelID != LevelIDs[LevelIndex.Value])
        {
            // The key joins the mode name and level ID, for example "LevelDescription_" + mode +
            // "_3".
            string description = string.Format("LevelDescription_{0}_{1}", LevelMode.Value, LevelIDs[LevelIndex.Value]);
            // Only the current text is copied, so a language switch shows up only after the next
            // change of mode or level.
            LevelDescription.Value = ViewModelManager.Instance.GetViewModel<I18NVM>().GetText(description).Value;

            m_lastMode = this.LevelMode.Value;
            m_lastLevelID = LevelIDs[LevelIndex.Value];
        }
        
    }

    /// <summary>
    /// Public entry point for recomputing the stats after LevelIDs, LevelIndex or LevelMode change.
    /// </summary>
    public void UpdateInfo()
    {
        OnValueChanged();
    }

}
