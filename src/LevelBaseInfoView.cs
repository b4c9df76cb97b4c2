/// <summary>
/// Form for a new level. It checks that the entered width and length are positive and that the ID
/// is not taken, then sets up the level editor with them. It closes itself and the main menu and
/// opens the editor panel.
/// </summary>
public class LevelBaseInfoView : UIView
{
    private LevelBaseInfoVM levelBaseInfoVM;
    protected override void InitOnce()
    {
        levelBaseInfoVM = GetComponent<LevelBaseInfoVM>();
        BindEventToButton("Button-Create", Create);
        BindEventToButton("Button-Back", () => UIManager.Instance.CloseView(this));
        this.BindValueToInputField("Image/InputField-LevelID", levelBaseInfoVM.LevelID);
        this.BindValueToInputField("Image/InputField-Width", levelBaseInfoVM.LevelSize_Width);
        this.BindValueToInputField("Image/InputField-Length", levelBaseInfoVM.LevelSize_Length);
    }

    private void Create()
    {
        int levelID = levelBaseInfoVM.LevelID.Value;
        int width = levelBaseInfoVM.LevelSize_Width.Value;
        int length = levelBaseInfoVM.LevelSize_Length.Value;

        // Width and length must both be positive; zero and negative values are rejected with the
        // same tip.
        if (width <= 0 || length <= 0)
        {
            UIManager.Instance.OpenView(UIViewName.WarningTips, "地图大小不能为0");
            return;
        }

        if (LevelDataManager.Instance.LevelExist(levelID))
        {
            UIManager.Instance.OpenView(UIViewName.WarningTips, $"关卡{levelID}已存在");
            return;
        }

        // The ID is set before Init so the editor builds its grid for this level.
        LevelEditor.Instance.SetLevelID(levelID);
        LevelEditor.Instance.Init(width, length);

        UIManager.Instance.CloseView(this);
        // Both menus are closed before the editor panel opens, so only the panel remains.
        UIManager.Instance.CloseView(UIViewName.EditorMainMenu); 
        UIManager.Instance.OpenView(UIViewName.LevelEditorPanel);
    }
}
