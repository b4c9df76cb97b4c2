/*
 * Holds a level's rounds in editable form. Init turns the index-parallel arrays of a RoundData
 * into one RoundInfo per round, each with a wait interval, a list of buff groups and one
 * EnemyGenInfo per start grid cell. An EnemyGenInfo keeps its enemies as (enemy ID, count) pairs:
 * editing methods change these in place, and GetEnemyQueueTemp expands them into a one-at-a-time
 * spawn queue. RoundInfo's methods guard their indices and keys, and answer bad input with null, a
 * status code or no change. ToString on all three types builds a readable dump, round by round.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 回合
/// <para> -> 回合缓冲时间</para>
/// <para> -> 回合生成敌人蓝图(核心数据)</para>
/// <para> -> 回合增益: 按回合进行的增益map</para>
/// </summary>
public class Rounds
{
    /// <summary>
    /// Every per-round array is read with the same index i, so roundIntervals, roundBuffsList,
    /// roundStartPoints and the enemy arrays must each hold at least roundCount entries. For each
    /// start point j, the speed, target and count arrays must line up with roundStartPoints. Each
    /// call appends to RoundInfos without clearing it, so a second call doubles the rounds.
    /// </summary>
    public void Init(RoundData roundData)
    {
        for (int i = 0; i < roundData.roundCount; i++)
        {
            var round = new RoundInfo();

            round.Interval = roundData.roundIntervals[i];

            // A null entry leaves the round with no buff groups; otherwise each inner collection
            // becomes one group.
            if (roundData.roundBuffsList[i] != null)
            {
                foreach (var buffs in roundData.roundBuffsList[i])
                {
                    var buffsMap = new Dictionary<string, float>();

                    foreach (var buff in buffs)
                    {
                        // Dictionary.Add throws if one group names the same buff twice.
                        buffsMap.Add(buff.Item1, buff.Item2);
                    }

                    round.buffsList.Add(buffsMap);
                }
            }

            if (roundData.roundStartPoints[i] != null && roundData.roundStartPoints[i].Count != 0)
            {

                for (int j = 0; j < roundData.roundStartPoints[i].Count; j++)
                {
                    var startPoint = roundData.roundStartPoints[i][j];
                    // If a start point appears twice in one round, AddGeneratortInfo keeps the
                    // first EnemyGenInfo. The later entry then overwrites its speed and target and
                    // appends its enemies to the same queue.
                    round.AddGeneratortInfo(startPoint);
                    round.enemyGenInfoList[startPoint].GenSpeed = roundData.roundGenEenmySpeed[i][j];
                    round.enemyGenInfoList[startPoint].Target = roundData.roundTargetPoints[i][j];

                    foreach (var _enemyGenCount in roundData.roundGenEnemyCounts[i][j])
                    {
                        round.enemyGenInfoList[startPoint].EnemyGenQueue.Add((_enemyGenCount.Item1, _enemyGenCount.Item2));
                    }
                }


            }

            RoundInfos.Add(round);
        }
    }

    /// <summary>
    /// Filled only by Init. Index 0 is the first round, which ToString prints as "Round 1".
    /// </summary>
    public List<RoundInfo> RoundInfos { get; private set; } = new List<RoundInfo>();

    public override string ToString()
    {
        string text = "";
        for (int i = 0; i < RoundInfos.Count; i++)
        {
            text += string.Format("Round {0}:\n", i + 1);
            text += RoundInfos[i];
            text += "\n";
        }
        return text;
    }

    /// <summary>
    /// One spawn source per start cell: ordered enemy entries, the target cell the enemies are sent
    /// to, and the wait between spawns.
    /// </summary>
    public class EnemyGenInfo
    {
        /// <summary>
        /// <para> Enemy ---> int</para>
        /// <para> Index ---> int</para>
        /// </summary>
        public List<(int, int)> EnemyGenQueue { get; private set; } = new List<(int, int)>();

        /// <summary>
        /// Stays at Vector2IntExt.Null until it is set; RoundInfo.ClearTarget puts it back to that
        /// value.
        /// </summary>
        public Vector2Int Target { get; set; } = Vector2IntExt.Null;

        /// <summary>
        /// TA_GenEnemy's coroutine waits this many seconds after each spawn.
        /// </summary>
        public float GenSpeed { get; set; } = 1f;


        /// <summary>
        /// Keeps the entry's enemy ID and replaces only its count; out-of-range indices are
        /// ignored.
        /// </summary>
        public void ModifyEnemyCount(int index, int count)
        {
            if (index >= EnemyGenQueue.Count || index < 0)
            {
                return;
            }
            EnemyGenQueue[index] = (EnemyGenQueue[index].Item1, count);
        }

        public void RemoveAt(int index)
        {
            if (index >= EnemyGenQueue.Count || index < 0)
            {
                return;
            }
            EnemyGenQueue.RemoveAt(index);
        }

        /// <summary>
        /// A new entry always starts with a count of one. Adding the same ID again makes a second
        /// entry rather than raising the first one's count.
        /// </summary>
        public void AddEnemy(int enemyID)
        {
            EnemyGenQueue.Add((enemyID, 1));
        }

        public void ClearEnemy()
        {
            EnemyGenQueue.Clear();
        }

        /// <summary>
        /// Moves one entry from oldIndex to newIndex by shifting the entries in between one step
        /// toward oldIndex, so the others keep their relative order. Example with [A,B,C,D]: moving
        /// 0 to 2 shifts B and C down and puts A at 2, giving [B,C,A,D]; moving 3 to 1 gives
        /// [A,D,B,C].
        /// </summary>
        public void Reorder(int oldIndex, int newIndex)
        {
            if (oldIndex == newIndex)
            {
                return;
            }
            if (oldIndex >= EnemyGenQueue.Count || oldIndex < 0)
            {
                return;
            }
            if (newIndex >= EnemyGenQueue.Count || newIndex < 0)
            {
                return;
            }

            var temp = this.EnemyGenQueue[oldIndex];

            int moveIndex = newIndex - oldIndex;
            // The sign sets the walk direction; index steps 0, ±1, ... until it has shifted
            // |moveIndex| entries.
            int signMoveIndex = moveIndex < 0 ? -1 : 1;

            int index = 0;
            while (Mathf.Abs(index) < Mathf.Abs(moveIndex))
            {
                // Each step copies the neighbour that is one step closer to newIndex into the
                // current slot. The moving entry's slot is overwritten first, which is why it was
                // saved in temp.
                EnemyGenQueue[oldIndex + index] = this.EnemyGenQueue[oldIndex + index + signMoveIndex];
                index += signMoveIndex;
            }

            EnemyGenQueue[newIndex] = temp;
        }

        /// <summary>
        /// Expands each (ID, count) pair into count copies of the ID, in list order; entries with a
        /// count of zero or less add nothing. Example: [(5,2),(7,1)] gives 5, 5, 7. A new queue is
        /// built on every call, so dequeuing it leaves EnemyGenQueue as it was.
        /// </summary>
        public Queue<int> GetEnemyQueueTemp()
        {
            Queue<int> queue = new Queue<int>();

            foreach (var enemys in EnemyGenQueue)
            {
                for (int i = 0; i < enemys.Item2; i++)
                {
                    queue.Enqueue(enemys.Item1);
                }
            }
            return queue;
        }

        public override string ToString()
        {
            string text = "";
            text += string.Format("Target: {0}\n", Target);
            text += string.Format("Genspeed: {0}\n", GenSpeed);
            text += "Enemies:\n";

            foreach (var enemyGen in EnemyGenQueue)
            {
                text += string.Format("({0}, {1}) ", enemyGen.Item1, enemyGen.Item2);
            }
            text += "\n";
            return text;
        }
    }

    /// <summary>
    /// One round: the buffer time in Interval, alternative buff groups, and generator settings
    /// keyed by start grid cell.
    /// </summary>
    public class RoundInfo
    {
        /// <summary>
        /// Each dictionary is one buff group mapping a buff name to its value; GetRandomBuffs picks
        /// one group.
        /// </summary>
        public List<Dictionary<string, float>> buffsList = new List<Dictionary<string, float>>();

        public Dictionary<Vector2Int, EnemyGenInfo> enemyGenInfoList = new Dictionary<Vector2Int, EnemyGenInfo>();
        public float Interval { get; set; }

        public int GetBuffsListCount()
        {
            return buffsList.Count;
        }

        /// <summary>
        /// 获取特定索引的Buffs
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Dictionary<string, float> GetBuffs(int index)
        {
            if (index < 0 || index >= buffsList.Count)
            {
                return null;
            }
            return buffsList[index];
        }

        /// <summary>
        /// 获取随机的一组BUFFS
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, float> GetRandomBuffs()
        {
            // With an empty list, Range(0, 0) returns 0, which GetBuffs rejects, so the result is
            // null.
            int index = UnityEngine.Random.Range(0, buffsList.Count);
            return GetBuffs(index);
        }

        /// <summary>
        /// 增加若干(目前只增加一个)增益项
        /// </summary>
        public void IncreaseBuffs()
        {
            buffsList.Add(new Dictionary<string, float>());
        }

        /// <summary>
        /// 移除一个增益组
        /// </summary>
        /// <param name="index"></param>
        public void RemoveBuffs(int index)
        {
            if (index < 0 || index >= buffsList.Count)
            {
                return;
            }
            buffsList.RemoveAt(index);
        }

        /// <summary>
        /// 增益增加一个BUFF
        /// </summary>
        /// <param name="index">增益组索引</param>
        /// <param name="buffName"></param>
        /// <param name="buffValue"></param>
        /// <returns></returns>
        public int AddBuff(int index, string buffName, float buffValue)
        {
            // Returns -1 for a bad group index, 1 when the group already holds the buff (its value
            // is left as it was), and 0 after adding it.
            if (index < 0 || index >= buffsList.Count)
            {
                return -1;
            }

            if (buffsList[index].ContainsKey(buffName))
            {
                return 1;
            }

            buffsList[index].Add(buffName, buffValue);
            return 0;
        }

        /// <summary>
        /// Uses the same codes as AddBuff with the key test reversed: -1 for a bad group index, 1
        /// when the buff is absent (nothing is added), and 0 after replacing the value.
        /// </summary>
        public int ChangeBuff(int index, string buffName, float buffValue)
        {
            if (index < 0 || index >= buffsList.Count)
            {
                return -1;
            }

            if (!buffsList[index].ContainsKey(buffName))
            {
                return 1;
            }
            buffsList[index][buffName] = buffValue;
            return 0;
        }

        public void RemoveBuff(int index, string buffName)
        {
            // An out-of-range group index throws inside the try and is discarded, so the call does
            // nothing; removing an absent name also does nothing.
            try
            {
                buffsList[index].Remove(buffName);
            }
            catch
            {

            }
        }

        public bool HasGeneratorInfo(Vector2Int startPointIndex)
        {
            return enemyGenInfoList.ContainsKey(startPointIndex);
        }


        /// <summary>
        /// 添加生成器信息
        /// </summary>
        /// <param name="startPointIndex"></param>
        public void AddGeneratortInfo(Vector2Int startPointIndex)
        {
            // Adding a start point that already exists keeps its current EnemyGenInfo unchanged.
            if (HasGeneratorInfo(startPointIndex))
            {
                return;
            }
            enemyGenInfoList.Add(startPointIndex, new EnemyGenInfo());
        }

        public void RemoveGeneratorInfo(Vector2Int startPointIndex)
        {
            if (!HasGeneratorInfo(startPointIndex))
            {
                return;
            }
            enemyGenInfoList.Remove(startPointIndex);
        }

        public EnemyGenInfo GetGeneratorInfo(Vector2Int startPointIndex)
        {
            if (!HasGeneratorInfo(startPointIndex))
            {
                return null;
            }
            return enemyGenInfoList[startPointIndex];
        }


        /// <summary>
        /// Resets only the generators aimed at the given cell; generators with other targets keep
        /// them.
        /// </summary>
        public void ClearTarget(Vector2Int targetIndex)
        {
            foreach (var enemyGenInfo in enemyGenInfoList.Values)
            {
                if (enemyGenInfo.Target == targetIndex)
                {
                    enemyGenInfo.Target = Vector2IntExt.Null;
                }
            }
        }


        public override string ToString()
        {
            string text = "";
            text += string.Format("Interval: {0}\n", Interval);
            text += "Buffs List:\n";
            for (int i = 0; i < buffsList.Count; i++)
            {
                text += string.Format("{0}:\n", i);
                foreach (var buff in buffsList[i])
                {
                    text += string.Format("{0}:{1}\n", buff.Key, buff.Value);
                }
            }

            text += "Enemy Gen List:\n";

            foreach (var enemyGenInfo in enemyGenInfoList)
            {
                text += string.Format("StartPoint: {0}\n", enemyGenInfo.Key);
                text += enemyGenInfo.Value;
            }

            return text;
        }
    }


}
