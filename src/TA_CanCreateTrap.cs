/*
 * A tile ability whose constructor and lifecycle overrides all do nothing; it holds no state
 * beyond the tile it is bound to.
 */
using System.Collections.Generic;

public class TA_CanCreateTrap : ATileAbility
{
    public TA_CanCreateTrap(_Tile tile) : base(tile)
    {

    }

    public override void Init(Dictionary<string, string> args)
    {

    }


    public override void Refresh()
    {

    }

    public override void Reset()
    {

    }

    public override void Destroy()
    {
    }
}
