/*
 * Fills one enemy icon from EnemyInfoTable, which is fetched in Awake, so UpdateIcon can only run
 * after Awake.
 */
using UnityEngine;

public class EnemyIconVM : ViewModelBase
{
    EnemyInfoTable enemyInfoTable;
    public TBindableProperty<Sprite> Icon { get; private set; } = new TBindableProperty<Sprite>();
    public TBindableProperty<int> Count { get; private set; } = new TBindableProperty<int>();
    public int EnemyType { get; private set; }
    public string NameID { get; private set; }
    public string DescriptionID { get; private set; }


    private void Awake()
    {
        enemyInfoTable = CfgManager.Instance.GetTable<EnemyInfoTable>();
    }

    protected override void OnValueChanged() { }

    protected override void UpdateProperties() { }

    internal void UpdateIcon(int enemyID)
    {
        var info = enemyInfoTable.GetRecord(enemyID);
        EnemyType = info.Type;
        // The record's Icon array holds the atlas path first and the sprite name second.
        this.Icon.Value = UISpriteResources.Instance.LoadSprite(info.Icon[0], info.Icon[1]);
        // Name and description are stored as text IDs for later localization, not as resolved
        // text.
        NameID = info.Name;
        DescriptionID = info.Description;
    }
}
