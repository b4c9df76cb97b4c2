using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 按类型计算当前帧移动量 主要用于TransManager和DynamicCamera的协同
/// 针对于单物体比较方便 其他情况请限定type为单个物体独有的
/// 变换为移动时使用  其他变换尚未考虑
/// 查询时如果长时间使用 请先缓存结果 避免多次查询
/// </summary>
public class FrameMovement
{
    private int m_CurrentFrame;
    private Vector3 m_CurrentFrameMovement = Vector3.zero;
    private Dictionary<int, Vector3> m_typeTotalMovement = new Dictionary<int, Vector3>();

    public FrameMovement()
    {
        m_typeTotalMovement.Add((int)MovementType.Transform, Vector3.zero);
        m_typeTotalMovement.Add((int)MovementType.Camera, Vector3.zero);
    }

    /// <summary>
    /// 设置单次位移 设置时v3必须把xfactor yfactor dt等计算完了(battle控制 数值不要瞎乘)
    /// 这个方法可以测试 如果setmovement次数过多 每次查询的时候用这个方法算
    /// 如果setmovement次数少 那么直接存setmovement的返回值就是时间复杂度最优的
    /// 目前setmovement次数次数特别多 每次查询的时候用下面的get方法 暂时不用这个方法做
    /// </summary>
    /// <param name="movement"></param>
    /// <param name="type"></param>
    public void SetMovement(Vector3 movement, MovementType type)
    {
        if (Time.frameCount != m_CurrentFrame)//新的一帧
        {
            m_CurrentFrame = Time.frameCount;
            //重置
            m_CurrentFrameMovement = Vector3.zero;
            foreach (int key in new List<int>(m_typeTotalMovement.Keys))
            {
                m_typeTotalMovement[key] = Vector3.zero;
            }
            m_typeTotalMovement[(int)type] = Vector3.zero;
        }
        m_CurrentFrameMovement += movement;
        m_typeTotalMovement.TryGetValue((int)type, out Vector3 total);
        m_typeTotalMovement[(int)type] = total + movement;
    }

    /// <summary>
    /// 以防万一提供对类型查询方式
    /// </summary>
    /// <returns></returns>
    public Vector3 GetMovement()
    {
        if (Time.frameCount != m_CurrentFrame)//跨帧了 下一帧的dynamicCam不查找以防万一
        {
            return Vector3.zero;
        }
        return m_CurrentFrameMovement;
    }

    /// <summary>
    /// 错帧重置 错帧的dynamicCam不查找以防万一
    /// </summary>
    /// <returns></returns>
    public Vector3 GetMovement(MovementType type)
    {
        if (Time.frameCount != m_CurrentFrame)
        {
            return Vector3.zero;
        }
        else
        {
            Vector3 result;
            if (m_typeTotalMovement.TryGetValue((int)type, out result))
            {
                return result;
            }
        }
        return Vector3.zero;
    }
}
