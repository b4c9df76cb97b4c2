/// <summary>
/// Marks a config table class, so CfgManager can keep every table in one dictionary and hand each
/// back by type.
/// </summary>
public interface ITable
{
}
