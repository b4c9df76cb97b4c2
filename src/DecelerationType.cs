/*
 * Stacks slowdown layers on one speed value and returns the resulting speed. Each layer's factor
 * comes from CalRate and multiplies the end speed of the layer added before it. MarkKey keeps
 * insertion order, so the newest layer is last. RemoveElement divides a layer's factor back out
 * and restores the base speed once no layer is left, and since the state lives in the singleton,
 * every caller shares one stack.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kinds of slowdown layer that DecelerationControl stacks; each kind is one layer at a time.
/// </summary>
public enum DecelerationType
{
    FearDeceleration,
    PoisionDeceleration
}

/// <summary>
/// One layer: the multiplier it applied and the speed that resulted.
/// </summary>
internal struct DecelerationData
{
    float decelerationRate;
    float endSpeed;
    public DecelerationData(float rate, float speed)
    {
        decelerationRate = rate;
        endSpeed         = speed;
    }

    public float GetEndSpeed()
    {
        return endSpeed;
    }

    public float GetDecelerationRate()
    {
        return decelerationRate;
    }

}

public class DecelerationControl : TMonoSingleton<DecelerationControl>
{
    Dictionary<DecelerationType, DecelerationData> DecelerationDictionary = new Dictionary<DecelerationType, DecelerationData>();
    List<DecelerationType> MarkKey = new List<DecelerationType>();

    const int MaxRate = 1;
    float ChildSpeed;
    float NowSpeed;

    /// <summary>
    /// 计算速度函数
    /// </summary>
    /// <param name="type">减速类型：DecelerationType</param>
    /// <param name="speed">物体速度：float</param>
    /// <param name="rate">减速系数：float</param>
    /// <returns>float</returns>
    public float CalSpeed(DecelerationType type, float speed, float rate)
    {
        // Dictionary.Add throws when the type is already stacked, so callers check ChackDictionary
        // before adding a type again.
        ChangeSpeed(type, speed, rate);
        return DecelerationDictionary[MarkKey[CalMark()]].GetEndSpeed();
    }

    /// <summary>
    /// 判断字典中是否有该类型
    /// </summary>
    /// <param name="type">减速类型：DecelerationType</param>
    /// <returns>true：存在该类型，false：不存在该类型</returns>
    public bool ChackDictionary(DecelerationType type)
    {
        foreach (var item in DecelerationDictionary)
        {
            if (item.Key == type) return true;
        }
        return false;
    }

    /// <summary>
    /// 清除字典中的数据
    /// </summary>
    /// <param name="type">减速类型：DecelerationType</param>
    /// <returns>float</returns>
    public float RemoveElement(DecelerationType type)
    {
        for (int i = 0; i < MarkKey.Count; i++)
        {
            if (MarkKey[i] == type)
            {
                // Dividing by the factor undoes this layer even when it is not the newest.
                // Example: speed 10 with layers 0.5 and 0.75 gives 3.75, and removing the 0.75
                // layer gives 5.
                NowSpeed /= (DecelerationDictionary[MarkKey[i]].GetDecelerationRate());
                DecelerationDictionary.Remove(MarkKey[i]);
                MarkKey.RemoveAt(i);
                break;
            }
        }
        // With no layers left, the speed snaps to the stored base, dropping any rounding left by
        // the divisions.
        if (DecelerationDictionary.Count == 0 && (ChildSpeed != NowSpeed))
            NowSpeed = ChildSpeed;
        return NowSpeed;
    }

    /// <summary>
    /// 添加新的数据结构体在字典中
    /// </summary>
    /// <param name="type">减速类型：DecelerationType</param>
    /// <param name="speed">物体速度：float</param>
    /// <param name="rate">减速系数：float</param>
    /// <returns>true：需要减速，false：不需要减速</returns>
    bool ChangeSpeed(DecelerationType type, float speed, float rate)
    {
        if (DecelerationDictionary.Count == 0)
        {
            // Only the first layer records the base speed. Later calls ignore their speed argument
            // and build on the newest layer's end speed.
            ChildSpeed = speed;
            DecelerationDictionary.Add(type, new DecelerationData(CalRate(rate), NowSpeed = CalRate(rate) * speed));
            MarkKey.Add(type);
            return true;
        }
        float newSpeed = DecelerationDictionary[MarkKey[CalMark()]].GetEndSpeed();
        DecelerationDictionary.Add(type, new DecelerationData(CalRate(rate), NowSpeed = CalRate(rate) * newSpeed));
        MarkKey.Add(type);
        return false;
    }

    /// <summary>
    /// 计算减速系数
    /// </summary>
    /// <param name="rate">减速系数：float</param>
    /// <returns>float</returns>
    float CalRate(float rate)
    {
        // The rate is divided by the number of layers including the new one, so later layers slow
        // less. Example: rate 0.5 gives a factor of 0.5 as the first layer and 0.75 as the second.
        return 1 - (rate / (DecelerationDictionary.Count + 1));
    }

    /// <summary>
    /// 计算下标
    /// </summary>
    /// <returns>int</returns>
    int CalMark()
    {
        // Index of the newest layer, or 0 when the list is empty.
        if (MarkKey.Count == 0) return 0;
        else return MarkKey.Count - 1;
    }
}
