/// <summary>
/// Shows loading progress and a tip. Init passes Datapacket, which must be an int, to GameTipsVM to
/// pick the tip. Refresh multiplies LevelManager's Progress by 100 and truncates it for the slider,
/// with a right-aligned three-wide percent text, so 0.456 gives 45 and " 45%". Clear resets both
/// values to zero.
/// </summary>
public class LoadingView : UIView
{
    private TBindableProperty<int> progress = new TBindableProperty<int>();
    private TBindableProperty<string> progressText = new TBindableProperty<string>("");

    private GameTipsVM gameTipsVM;

    protected override void InitOnce()
    {
        gameTipsVM = GetComponent<GameTipsVM>();

        BindTMPTextToValue("Processer/Process/Text", I18NViewModel.GetText("Loading_LoadingText"));
        BindTMPTextToValue("Tips/Title", I18NViewModel.GetText("Loading_TipsTitle"));

        BindSliderToValue("Processer",
            progress);
        BindTMPTextToValue("Processer/Process/Percent", progressText);
        BindTMPTextToValue("Tips/Content", gameTipsVM.Tips);
    }

    protected override void Init()
    {
        gameTipsVM.UpdateTips((int)Datapacket);
    }

    protected override void Clear()
    {
        progress.Value = 0;
        progressText.Value = $"{0,3}%";
        base.Clear();
    }

    protected override void Refresh()
    {
        progress.Value = (int)(TMonoSingleton<LevelManager>.Instance.Progress * 100);
        progressText.Value = $"{progress.Value,3}%";
    }
}
