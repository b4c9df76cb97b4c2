/*
 * Stores round settings in a saveable form, as parallel lists indexed by round: an interval, buff
 * groups and per-spawn-entry enemy data for each round. UpdateData flattens a live Rounds object
 * into these lists, drops empty buff groups and spawn entries with empty queues, and stores null
 * where a round has nothing. CollectFields and DeliverFields pass the fields to the base class by
 * name, DefaultValues_v0 supplies the empty version-0 values, and ToString prints the lists back
 * round by round.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Linq;
using System.Runtime.Serialization;

[Serializable]
public class RoundData : ASaveableData {
    public int roundCount;
    public List<float> roundIntervals;
    public List<List<(string id, float value)[]>> roundBuffsList;
    /// <summary>
    /// The four lists from here down are indexed first by round and then by spawn entry, and entry
    /// j of each one belongs to the same spawn entry.
    /// </summary>
    public List<List<Vector2Int>> roundStartPoints;
    public List<List<Vector2Int>> roundTargetPoints;
    public List<List<float>> roundGenEenmySpeed;
    public List<List<(int enemyID, int count)[]>> roundGenEnemyCounts;

    /****************************/
    /* override properties */
    public override string DataPath { get; set; }
    protected override int Version => 0;
    /****************************/
    public RoundData() {}

    public RoundData(SerializationInfo info, StreamingContext context) : base(info, context) {}

    public void UpdateData(Rounds rounds) {
        // Resetting through DeliverFields with fresh defaults replaces every list, so a second
        // call starts empty instead of appending after the rounds from the first call.
        DeliverFields(DefaultValues_v0());
        roundCount = rounds.RoundInfos.Count;
        for(int i = 0; i < roundCount; i++) {
            roundIntervals.Add(rounds.RoundInfos[i].Interval);
            var roundBuffsRec = rounds.RoundInfos[i].buffsList;

            // buff
            if(roundBuffsRec.Count == 0) {
                roundBuffsList.Add(null);
            } else {
                var roundBuffs = new List<(string id, float value)[]>();
                
                for(int j = 0; j < roundBuffsRec.Count; j++) {
                    var buffs = roundBuffsRec[j];
                    // Empty groups are dropped, so stored group positions can shift: the groups
                    // [a], [], [b] are stored as two groups.
                    if(buffs.Count == 0) continue;

                    var buffsRec = new List<(string id, float value)>();
                    foreach(var buff in buffs) {
                        buffsRec.Add((buff.Key, buff.Value));
                    }
                    roundBuffs.Add(buffsRec.ToArray());
                }
                // If every group was empty, the round stores null, the same as a round with no
                // groups, and ToString prints it as null.
                if(roundBuffs.Count == 0) roundBuffs = null;
                roundBuffsList.Add(roundBuffs);
            }

            // enemies
            var enemyInfos = rounds.RoundInfos[i].enemyGenInfoList;
            if(enemyInfos.Count == 0) {
                roundStartPoints.Add(null);
                roundTargetPoints.Add(null);
                roundGenEenmySpeed.Add(null);
                roundGenEnemyCounts.Add(null);
            } else {
                // Start points come from the dictionary's Keys and the other values come from
                // Values in the loop below; a Dictionary enumerates both in the same order, which
                // keeps entry j of each list aligned.
                roundStartPoints.Add(enemyInfos.Keys.ToList());
                roundTargetPoints.Add(new List<Vector2Int>());
                roundGenEenmySpeed.Add(new List<float>());
                roundGenEnemyCounts.Add(new List<(int, int)[]>());

                // j counts the kept entries, which is also the index of the current entry in all
                // four lists after earlier removals.
                int j = 0;
                foreach(var enemyInfo in enemyInfos.Values) {
                    roundTargetPoints[i].Add(enemyInfo.Target);
                    roundGenEenmySpeed[i].Add(enemyInfo.GenSpeed);

                    var enemy = new List<(int enemyID, int count)>();
                    foreach(var (enemyID, count) in enemyInfo.EnemyGenQueue) {
                        enemy.Add((enemyID, count));
                    }
                    // Example with keys A, B, C where B's queue is empty: A is kept and j becomes
                    // 1; for B, index 1 is removed from the start, target and speed lists, so C
                    // moves to index 1 and is kept, and the lists end as [A, C]. If every entry is
                    // empty, the lists stay empty rather than null.
                    if(enemy.Count == 0) {
                        roundStartPoints[i].RemoveAt(j);
                        roundTargetPoints[i].RemoveAt(j);
                        roundGenEenmySpeed[i].RemoveAt(j);
                    } else {
                        roundGenEnemyCounts[i].Add(enemy.ToArray());
                        j += 1;
                    }
                }
            }
        }
    }

    /****************************/
    /* Override methods */
    protected override Dictionary<string, Type> CollectFields() {
        var fields = new Dictionary<string, Type>();
        fields.Add(nameof(roundCount), roundCount.GetType());
        fields.Add(nameof(roundIntervals), roundIntervals.GetType());
        fields.Add(nameof(roundBuffsList), roundBuffsList.GetType());
        fields.Add(nameof(roundStartPoints), roundStartPoints.GetType());
        fields.Add(nameof(roundTargetPoints), roundTargetPoints.GetType());
        fields.Add(nameof(roundGenEenmySpeed), roundGenEenmySpeed.GetType());
        fields.Add(nameof(roundGenEnemyCounts), roundGenEnemyCounts.GetType());
        return fields;
    }

    protected override void DeliverFields(Dictionary<string, object> fields) {
        roundCount = (int)fields[nameof(roundCount)];
        roundIntervals = (List<float>)fields[nameof(roundIntervals)];
        // ValueTuple<string, float> is the same type as the named tuple in the field declaration,
        // because tuple element names exist only at compile time.
        roundBuffsList = (List<List<ValueTuple<string, float>[]>>)fields[nameof(roundBuffsList)];
        roundStartPoints = (List<List<Vector2Int>>)fields[nameof(roundStartPoints)];
        roundTargetPoints = (List<List<Vector2Int>>)fields[nameof(roundTargetPoints)];
        roundGenEenmySpeed = (List<List<float>>)fields[nameof(roundGenEenmySpeed)];
        roundGenEnemyCounts = (List<List<ValueTuple<int, int>[]>>)fields[nameof(roundGenEnemyCounts)];
    }

    protected override void RegisterCompatibilityMethods() {
        RegisterDefaultValues(DefaultValues_v0);
    }

    Dictionary<string, object> DefaultValues_v0() {
        var fields = new Dictionary<string, object>();
        fields.Add(nameof(roundCount), 0);
        fields.Add(nameof(roundIntervals), new List<float>());
        fields.Add(nameof(roundBuffsList), new List<List<(string, float)[]>>());
        fields.Add(nameof(roundStartPoints), new List<List<Vector2Int>>());
        fields.Add(nameof(roundTargetPoints), new List<List<Vector2Int>>());
        fields.Add(nameof(roundGenEenmySpeed), new List<List<float>>());
        fields.Add(nameof(roundGenEnemyCounts), new List<List<(int, int)[]>>());
        return fields;
    }
    /****************************/
    public override string ToString() {
        var sb = new StringBuilder();
        
        // round count
        sb.AppendFormat("Total rounds: {0}\n", roundCount);

        // Each per-round list must hold at least roundCount entries, since every one of them is
        // indexed by i.
        for(int i = 0; i < roundCount; i++) {
            sb.AppendFormat("Round {0}:\n", i + 1);

            // interval
            sb.AppendFormat("  Interval: {0}\n", roundIntervals[i]);

            // buff list
            sb.Append("  Buff:\n");
            if(roundBuffsList[i] == null) {
                sb.Append("    null\n");
            } else {
                for(int j = 0; j < roundBuffsList[i].Count; j++) {   
                    var buffs = roundBuffsList[i][j];
                    sb.Append("    " + (j + 1) + ": ");
                    foreach(var (id, value) in buffs) {
                        sb.AppendFormat("({0}, {1}) ", id, value);
                    }
                    sb.Append("\n");
                }
            }

            sb.Append("  Enemy Gen Info:\n");

            // Null and empty are both printed as null; the empty case arises when UpdateData
            // dropped every spawn entry of a round.
            if(roundStartPoints[i] == null || roundStartPoints[i].Count == 0) {
                sb.Append("  null\n");
            } else {
                for(int j = 0; j < roundStartPoints[i].Count; j++) {
                    sb.AppendFormat("    start point: {0}\n", roundStartPoints[i][j]);
                    sb.AppendFormat("    target point: {0}\n", roundTargetPoints[i][j]);
                    sb.AppendFormat("    gen speed: {0}s\n", roundGenEenmySpeed[i][j]);

                    sb.Append("    enemies list: ");
                    // The count arrays share index j with the start points, because UpdateData
                    // adds an array only for kept entries.
                    foreach(var (enemyID, count) in roundGenEnemyCounts[i][j]) {
                        sb.AppendFormat("({0}, {1}) ", enemyID, count);
                    }
                    sb.Append("\n\n");
                }
            }

            sb.Append("\n");
        }

        return sb.ToString();
    }
}
