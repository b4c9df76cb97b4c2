/// <summary>
/// Shows one level's entry in the selector. UpdateInfo reads the archived state for the given level
/// ID and mode, then shows the lock and disables the toggle when the level is not open. The
/// finished image appears only when the level is open and its score is above zero, and the candy
/// text is hidden while locked. Both images start grey. SetActive then un-greys whichever image
/// matches the finished flag stored by UpdateInfo, so it depends on that call. Unlock clears the
/// lock image and enables the toggle without changing the stored flags.
/// </summary>
public class LevelSelectorToggle : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField] TMPro.TextMeshProUGUI levelCandyText;
    [UnityEngine.SerializeField] TMPro.TextMeshProUGUI levelIndexText;

    [UnityEngine.SerializeField] UnityEngine.GameObject finishImg;
    [UnityEngine.SerializeField] UnityEngine.GameObject unfinishImg;
    [UnityEngine.SerializeField] UnityEngine.GameObject lockImg;
    [UnityEngine.SerializeField] UnityEngine.UI.Toggle toggle;

    private bool isLocked;
    private bool isFinished;

    public void UpdateInfo(int levelIndex, LevelMode mode)
    {
        var level = TSingleton<DataArchive>.Instance.GetLevelState(levelIndex, mode);

        isLocked = !level.IsOpen;
        isFinished = level.Score > 0;

        levelCandyText.text = level.CandyCount.ToString();
        levelIndexText.text = $"1-{levelIndex}";
        lockImg.SetActive(isLocked);
        toggle.interactable = !isLocked;
        unfinishImg.SetActive(isLocked || !isFinished);
        finishImg.SetActive(isFinished && !isLocked);
        levelCandyText.gameObject.SetActive(!isLocked);
        UIUtilities.SetImageGray(unfinishImg, true);
        UIUtilities.SetImageGray(finishImg, true);
    }

    public void Unlock()
    {
        lockImg.SetActive(false);
        toggle.interactable = true;
    }

    public void SetActive(bool value)
    {
        UIUtilities.SetImageGray(isFinished ? finishImg : unfinishImg, !value);
    }
}
