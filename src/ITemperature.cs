/// <summary>
/// A material with a temperature that heat and cold change.
/// </summary>
public interface ITemperature
{
    float Temperature { get; set; }

    void Conduct(float deltaTemperature);
}
