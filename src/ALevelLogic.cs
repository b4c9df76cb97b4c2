/*
 * Base for level logic: built with a level ID, set up from map and round data by Init, then
 * advanced through the Tick enumerator.
 */
using System.Collections;

public abstract class ALevelLogic
{
    protected int levelID;
    protected Rounds rounds = new Rounds();
    public ALevelLogic(int levelID)
    {
        this.levelID = levelID;
    }

    public abstract void Init(MapData mapData, RoundData roundData);

    public abstract IEnumerator Tick();
}
