/// <summary>
/// Plain data holder for one enemy's stats, such as its damage, attack interval, move speed,
/// health, mass, toughness, reward, grid and type.
/// </summary>
public class EnemyInfoTemp
{
    public int ID { get; set; }
    public string Name { get; set; }
    public float Damage { get; set; }
    public float AttackInterval { get; set; }
    public float MoveSpeed { get; set; }
    public int Reward { get; set; }
    public float Health { get; set; }
    public float Mass { get; set; }
    public int Grid { get; set; }
    public int Type { get; set; }
    public float Toughness { get; set; }
}
