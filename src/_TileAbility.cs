/*
 * Base class for tile abilities, each bound to one tile and driven through Init, Reset, Refresh
 * and Destroy, plus a helper that splits a combined TileAbilityType value into single-bit flags.
 */
using System.Collections.Generic;
using System.Linq;

public abstract class ATileAbility
{

    public ATileAbility(_Tile tile)
    {
        this.tile = tile;
    }

    protected _Tile tile { get; private set; }

    public abstract void Init(Dictionary<string, string> args);
    public abstract void Reset();
    public abstract void Destroy();

    public abstract void Refresh();
}

public static class TileAbilityTypeExt
{
    public static TileAbilityType[] GetTypeList(this TileAbilityType allTypes)
    {
        List<TileAbilityType> list = new List<TileAbilityType>();
        // Tests each of the 32 bits from the lowest up and keeps every set bit as its own value;
        // for example, 0b101 gives the flags with values 1 and 4.
        for (int i = 0; i < 32; i++)
        {
            var flag = (int)allTypes & (1 << i);
            if (flag != 0)
            {
                list.Add((TileAbilityType)flag);
            }
        }
        return list.ToArray();
    }
}
