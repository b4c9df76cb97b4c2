/*
 * Entry menu of the level editor; the create button opens the view where a new level's ID and map
 * size are entered.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorMainMenu : UIView
{
    protected override void InitOnce()
    {
        BindEventToButton("Image/Button-Create", CreateLevel);

        BindEventToButton("Image/Button-Load", () =>
        {
        });
    }

    private void CreateLevel()
    {
        UIManager.Instance.OpenView(UIViewName.LevelBaseInfoView);
    }
}
