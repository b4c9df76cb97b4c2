/*
 * Keeps one EnemyIcon per enemy id in step with the view model's counts, opening, updating or
 * closing icons each time EnemyCounts changes. Icons are held in enemyIcons keyed by id, and Clear
 * closes all of them.
 */
using System.Collections.Generic;

public class EnemyIconBar : UIView
{
    EnemyCountVM enemyCountVM;
    Dictionary<int,EnemyIcon> enemyIcons= new Dictionary<int,EnemyIcon>();

    protected override void InitOnce()
    {
        enemyCountVM = GetComponent<EnemyCountVM>();

        enemyCountVM.EnemyCounts.OnValueChanged(UpdateEnemyIcons);
    }

    protected override void Clear()
    {
        base.Clear();

        foreach (var icon in enemyIcons)
        {
            TMonoSingleton<UIManager>.Instance.CloseView(icon.Value);
        }
        enemyIcons.Clear();
    }

    private void UpdateEnemyIcons()
    {
        // EnemyIDs and EnemyCounts are read by the same index as parallel arrays, so EnemyCounts
        // must be at least as long as EnemyIDs; ids absent from EnemyIDs keep their icon.
        for (int i = 0; i < enemyCountVM.EnemyIDs.Value.Length; i++)
        {
            int enemyID = enemyCountVM.EnemyIDs.Value[i];
            int count = enemyCountVM.EnemyCounts.Value[i];

            // A count of zero or less removes the icon, e.g. id 4 going from 2 to 0 closes and
            // forgets its view.
            if (count <= 0)
            {
                if (enemyIcons.ContainsKey(enemyID))
                {
                    TMonoSingleton<UIManager>.Instance.CloseView(enemyIcons[enemyID]);
                    enemyIcons.Remove(enemyID);
                }
                continue;
            }

            if (!enemyIcons.ContainsKey(enemyID))
            {
                enemyIcons[enemyID] = TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.EnemyIcon, transform, enemyID) as EnemyIcon;
            }
            enemyIcons[enemyID].UpdateValue(count);
        }
    }


}
