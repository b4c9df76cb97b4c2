/*
 * Moves walls cell by cell along track tiles of the terrain grid, chained into trains through
 * LastWall and NextWall. Init must run before Link, since it registers the wall in its grid cell
 * and chooses the track layer that Link and the wall-state update read. On each Tick only an end
 * wall acts: FindPath picks a free next track cell, then UpdatePos drives the step. UpdatePos
 * recursively passes the step to LastWall when moving forward or to NextWall when moving back, and
 * each wall takes the cell its neighbour is leaving. The trigger collider damages and pushes
 * whatever the leading wall runs into.
 */
using UnityEngine;
/// <summary>
/// 沿轨道移动的墙
/// </summary>
public class MoveWallBase : MonoBehaviour
{
    protected float Velocity;//移动速度
    /// <summary>
    /// 方向 -1   1  
    /// </summary>
    protected int moveDir = 1;//移动方向
    /// <summary>
    /// Seconds per one-cell step, derived in Init from cell size and speed.
    /// </summary>
    private float SingleDuration = 1f;
    protected Vector2Int curPos;
    protected Vector2Int targetPos;
    protected TileLayer moveLayer;
    private float Timer;
    /// <summary>
    /// Makes the grid cell handover in UpdatePos happen once per step.
    /// </summary>
    private bool isMoveNextPoint = false;
    private MoveTile moveTile;
    /// <summary>
    /// Set for the duration of an UpdatePos call; on a follower it stays set until its step ends,
    /// so that follower's own Tick does nothing meanwhile.
    /// </summary>
    private bool isLock;
    private bool isMove = false;
    /// <summary>
    /// 前后左右 上下左右
    /// </summary>
    private readonly Vector2Int[] dirs = new Vector2Int[]
    {
        Vector2Int.up,
        Vector2Int.right,
        Vector2Int.down,
        Vector2Int.left,
    };

    private MoveWallBase m_lastWall;
    /// <summary>
    /// 上一道墙
    /// </summary>
    public MoveWallBase LastWall 
    { 
        get { return m_lastWall; }
        set 
        { 
            m_lastWall = value;
            // Refreshes the held sides of this wall's cell, which needs moveTile and moveLayer set
            // up by Init.
            UpdateWallState();
        }
    }

    private MoveWallBase m_nextWall;
    /// <summary>
    /// 下一个墙
    /// </summary>
    public MoveWallBase NextWall
    { 
        get { return m_nextWall; }
        set
        {
            m_nextWall = value;
            UpdateWallState();
        }
    }

    /// <summary>
    /// 首墙，链路的一端（缺少上一道墙或下一道墙）
    /// </summary>
    public bool IsHead
    {
        get
        {
            // A lone wall has both links null and also counts as an end.
            return m_lastWall == null || m_nextWall == null;
        }
    }

    private TileInfo m_info;
    private float m_hitDistanceFactor;
    public virtual void Init()
    {
        // curPos is the grid index under the spawn position; targetPos equal to curPos means no
        // step is in progress.
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, transform.position,false, out curPos);
        targetPos = curPos;
        m_info = TSingleton<CfgManager>.Instance.GetTable<TileInfoTable>().GetRecord(gameObject.name);
        Velocity = m_info.MoveSpeed;
        m_hitDistanceFactor = TSingleton<CfgManager>.Instance.GetTable<GlobalSettingTable>().GetRecord("Global").MoveTileHitDistanceFactor;

        var terrainTile = GlobalInfos.Get<EditorTile[,]>(TerrainAttribute.TerrainTiles);
        var type = terrainTile[curPos.x,curPos.y].BaseTile;
        var record = TSingleton<CfgManager>.Instance.GetTable<TileInfoTable>().GetRecord(type.name);
        // If the cell's base tile is itself a track, the wall follows base-layer track directions;
        // otherwise it follows the upper layer.
        if (record.IsMoveTrack != 0)
        {
            moveLayer = TileLayer.Base;
        }
        else
        {
            moveLayer = TileLayer.Upper;
        }

        var size = GlobalInfos.Get<float>(TerrainAttribute.Size);
        // Example: cell size 2 and MoveSpeed 4 give 0.5 seconds per cell.
        SingleDuration = size/ Velocity;
        // Passing the same cell twice clears it and then sets it, so this only registers the wall
        // in its starting cell.
        MoveNextTile(curPos, curPos);
        // The kinematic rigidbody lets the trigger collider raise OnTriggerEnter while the wall is
        // moved through transform.position.
        var rig = gameObject.AddComponent<Rigidbody>();
        rig.isKinematic = true;
        rig.useGravity = false;
        var collider = gameObject.AddComponent<BoxCollider>();
        collider.size = Vector3.one;
        collider.isTrigger = true;
    }

    public void Link()
    {
        Vector2Int index;
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, transform.position,false, out index);
        if (!index.IsValid())
        {
            Debug.LogError(index + " ,移动地块越界");
            return;
        }
        if (!GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[index.x, index.y].IsTrack)
        {
            Debug.LogError(index + " ，没有轨道");
            return;
        }
        var tile = GlobalInfos.Get<EditorTile[,]>(TerrainAttribute.TerrainTiles)[index.x, index.y];
        var track = moveLayer == TileLayer.Base ? tile.BaseTile.transform.forward : tile.UpperTile.transform.forward;
        track *= moveDir;
        // Track forward maps to a grid step as (-round(z), round(x)): forward (1,0,0) gives (0,1)
        // and (0,0,1) gives (-1,0). With moveDir 1 this is the cell the track leads to.
        index = curPos + new Vector2Int(-Mathf.RoundToInt(track.z), Mathf.RoundToInt(track.x));
        bool valid;
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.VerifyGridIndex,index, out valid);
        // Only a wall already registered on that neighbouring track cell is linked. It becomes
        // NextWall and gets this wall as its LastWall, replacing any earlier link after the error
        // is logged.
        if (valid && GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[index.x, index.y].IsTrack && GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[index.x, index.y].moveTile != null)
        {
            var next = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[index.x, index.y].moveTile.MoveWallComponent;
            NextWall = next;
            if (next.LastWall != null)
            {
                Debug.LogError(index + "处,lastWall产生冲突");
            }
            next.LastWall = this;
        }
    }

    public void Tick()
    {
        if (isLock)//正在移动,锁定
        {
            return;
        }
        // Walls inside a train never start moves here; the end wall's UpdatePos recursion moves
        // them.
        if (IsHead)
        {
            if (isMove)//正在移动，移动计算
            {
                Timer += Time.deltaTime;
                // Fraction of the current step done; reaching 1 finishes the step inside
                // UpdatePos.
                var t = Timer / SingleDuration;//时间比
                UpdatePos(t, targetPos, moveDir);
                // Unlocks only the driving wall, so its next Tick continues the step; followers
                // stay locked until the step ends.
                isLock = false;
            }
            else//未开始移动
            {
                FindPath();
            }
            
        }
        
    }
    /// <summary>
    /// 更新自己的位置，
    /// </summary>
    /// <param name="t">大于0.5,需要处理上一个位置，小于则校正上一个位置,避免同一位置被不断的重复申请</param>
    public void UpdatePos(float t, Vector2Int target,int Dir)
    {
        isLock = true;
        moveDir = Dir;
        var cur = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[curPos.x, curPos.y].WallPos;
        var end = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[target.x, target.y].WallPos;
        transform.position =Vector3.Lerp(cur,end,t);
        // Past the midpoint the wall claims the target cell and frees the old one, once per step.
        if(!isMoveNextPoint && t > 0.5f)
        {
            isMoveNextPoint = true;
            MoveNextTile(curPos,target);
            
        }
        // Each follower is sent to the cell this wall is leaving, with the same t, so the train
        // moves in lockstep. This wall's MoveNextTile runs before the follower's, so the
        // follower's claim on that cell is written after this wall clears it.
        if(Dir > 0)
        {
            if(LastWall != null)
            {
                LastWall.UpdatePos(t, curPos, Dir);
            }
        }
        else
        {
            if (NextWall != null)
            {
                NextWall.UpdatePos(t, curPos, Dir);
            }
        }
        // The step ends at t >= 1: curPos becomes the target, and the next Tick of an end wall
        // calls FindPath again.
        if (t >= 1)//结束
        {
            Timer = 0;
            isMoveNextPoint = false;
            isMove = false;
            isLock = false;
            curPos = target;
            OnMoveToTarget();
        }
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (!isValid(other))
            return;
        hit(other);
    }

    protected void FindPath()
    {
        var next = FindNextPoint(curPos,moveLayer);
        // The step is blocked by a cell that holds another wall, or by curPos itself when no track
        // continues, since curPos still holds this wall. In that case the direction reverses and
        // the search is retried on the next Tick.
        if (GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[next.x,next.y].moveTile == null)
        {
            isMove = true;
            Timer = 0;
            isMoveNextPoint = false;
            targetPos = next;
            OnMoveNextTrack();
        }
        else
        {
            moveDir = -moveDir;
        }
    }

    /// <summary>
    /// 写入下一个位置的动态
    /// </summary>
    private void MoveNextTile(Vector2Int curPos, Vector2Int pos)
    {
        if (this.moveTile == null)
        {
            moveTile = new MoveTile();
            moveTile.tile = this.transform;
            moveTile.MoveWallComponent = this;
        }
        // Clearing before setting matters when both cells are the same, as in Init.
        GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[curPos.x, curPos.y].moveTile = null;
        GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[pos.x, pos.y].moveTile = moveTile;
    }

    protected virtual void OnMoveNextTrack()
    {

    }

    protected virtual void OnMoveToTarget()
    {

    }

    protected Vector2Int FindNextPoint(Vector2Int curPos,TileLayer moveLayer)
    {
        // At most two passes are made, and moveDir is flipped at the end of a pass that finds
        // nothing. If no pass finds a track cell, curPos is returned.
        for (int i = 0; i < 2; i++)
        {
            if (moveDir == 1)
            {//朝前走的话
                var tile = GlobalInfos.Get<EditorTile[,]>(TerrainAttribute.TerrainTiles)[curPos.x, curPos.y];
                GameObject b = moveLayer == TileLayer.Base ? tile.BaseTile : tile.UpperTile;
                if (b == null) continue;
                var track = b.transform.forward;
                track *= moveDir;
                // Moving forward means stepping to the cell this tile's track points at.
                var pos = curPos + new Vector2Int(-Mathf.RoundToInt(track.z), Mathf.RoundToInt(track.x));
                bool valid;
                TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.VerifyGridIndex, pos, out valid);
                if (valid && GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[pos.x, pos.y].IsTrack)
                {
                    return pos;
                }
            }
            else
            {//朝后的话
                // Moving backward means finding a neighbouring track tile whose own track points
                // into curPos.
                for (int j = 0; j < dirs.Length; j++)
                {
                    var pos = curPos + dirs[j];
                    bool valid;
                    TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.VerifyGridIndex, pos, out valid);
                    if (valid && GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[pos.x, pos.y].IsTrack)
                    {
                        var tile = GlobalInfos.Get<EditorTile[,]>(TerrainAttribute.TerrainTiles)[pos.x, pos.y];
                        GameObject b = moveLayer == TileLayer.Base ? tile.BaseTile : tile.UpperTile;
                        if (b == null) continue;
                        var track = b.transform.forward;
                        if (pos + new Vector2Int(-Mathf.RoundToInt(track.z), Mathf.RoundToInt(track.x)) == curPos)
                        {
                            return pos;
                        }
                    }
                }
            }
            moveDir = -moveDir;
        }
        return curPos;
    }

    private void UpdateWallState()
    {
        //更新格子的外轮廓
        Vector2Int index;
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, transform.position, false, out index);
        if (!index.IsValid())
        {
            Debug.LogError("越界");
            return;
        }
        Vector3 Direction;
        if(moveLayer == TileLayer.Base)
        {
            Direction = GlobalInfos.Get<EditorTile[,]>(TerrainAttribute.TerrainTiles)[index.x, index.y].BaseTile.transform.forward;
        }
        else
        {
            Direction = GlobalInfos.Get<EditorTile[,]>(TerrainAttribute.TerrainTiles)[index.x, index.y].UpperTile.transform.forward;
        }
        // The back side (-Direction) is held only while a LastWall is linked, and the front side
        // (Direction) only while a NextWall is linked.
        if (LastWall != null)
        {
            moveTile.SetIsHold_Wall(Tile.GetWallDiractionIndex(-Direction), true);
        }
        else
        {
            moveTile.SetIsHold_Wall(Tile.GetWallDiractionIndex(-Direction), false);
        }

        if (NextWall != null)
        {
            moveTile.SetIsHold_Wall(Tile.GetWallDiractionIndex(Direction), true);
        }
        else
        {
            moveTile.SetIsHold_Wall(Tile.GetWallDiractionIndex(Direction), false);
        }
    }

    #region hit
    private bool isValid(Collider collider)
    {
        // Only an end wall hits, and only on the side it is moving toward, with no linked wall
        // ahead in that direction.
        if (!IsHead) return false;
        if (moveDir > 0 && NextWall != null) return false;
        if (moveDir < 0 && LastWall != null) return false;
        var start = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[curPos.x, curPos.y].CraftPos;
        var end = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[targetPos.x, targetPos.y].CraftPos;
        var dir = end - start;
        var otherDir = collider.transform.position - transform.position;
        // Colliders more than 45 degrees off the travel direction from curPos to targetPos are
        // ignored.
        if (Vector3.Angle(dir, otherDir) > 45)
        {
            return false;
        }
        return true;
    }

    private void hit(Collider collider)
    {
        var dama = collider.gameObject.GetComponent<IDamageable>();
        if (dama != null)
        {
            dama.GetDamage(m_info.hasDamage, null);
        }
        var push = collider.gameObject.GetComponent<IPushed>();
        if (push != null)
        {
            var dir = collider.transform.position - transform.position;
            dir.y = 0;
            var start = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[curPos.x, curPos.y].CraftPos;
            var end = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[targetPos.x, targetPos.y].CraftPos;
            var dir_ = end - start;
            // Pushes along the current step's direction with strength MoveTileHitDistanceFactor
            // times the wall's speed.
            push.Pushed(dir_.normalized, m_hitDistanceFactor * Velocity, null);
        }
    }
    #endregion
}
