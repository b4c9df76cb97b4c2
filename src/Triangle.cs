/// <summary>
/// Immutable holder of three integers X, Y and Z.
/// </summary>
public class Triangle {
    public int X { get; }

    public int Y { get; }

    public int Z { get; }

    public Triangle(int x, int y, int z) {
        X = x;
        Y = y;
        Z = z;
    }
}
