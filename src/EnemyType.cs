/// <summary>
/// Kind of an enemy, stored as the int Type of its EnemyInfo record (0 to 3). Type 0 is the empty
/// slot of NewEnemyVM's type names; type 3 shows the boss badge on the enemy icon.
/// </summary>
public enum EnemyType
{
    None = 0,
    Normal = 1,
    Elite = 2,
    Boss = 3
}
