/*
 * Static helpers for switching element containers under a transform hierarchy and for wind-zone
 * geometry. A wind zone is the wind collider's bounds, measured along the wind's velocity. Length
 * and width come from projecting the bounds' half-extent onto the wind direction and onto its
 * horizontal perpendicular. The start point is the center minus half the length, and
 * GetWindSpreadZone combines these to find the part of the zone downstream of an object.
 * SetWindZoneDistance resizes a BoxCollider along the wind and raises OnWindZoneChanged.
 */
using UnityEngine;

public static class ChemicalSystemUtility
{
    /// <summary>
    /// Recurses through every descendant but not the root itself. It uses the flag-based toggle, so
    /// containers switched off through SetActive stay off.
    /// </summary>
    public static void ActiveAllElementWithFlag(Transform root,bool active)
    {
        if (root == null)
            return;
        foreach (Transform obj in root)
        {
            var element = obj.GetComponent<ElementContainer>();
            if (element != null)
                element.SetActiveWithFlag(active);
            ActiveAllElementWithFlag(obj, active);
        }
    }
    /// <summary>
    /// Same traversal, but it forces the state directly and overrides earlier SetActive calls.
    /// </summary>
    public static void ActiveAllElement(Transform root,bool active)
    {
        if (root == null)
            return;
        foreach (Transform obj in root)
        {
            var element = obj.GetComponent<ElementContainer>();
            if (element != null)
                element.SetActive(active);
            ActiveAllElement(obj, active);
        }
    }
    /// <summary>
    /// 计算物体到风的中心轴线　的垂直距离
    /// </summary>
    public static float WindCenterAxisDistance(Vector3 Pos,Wind wind)
    {

        var windDir = wind.velocity.normalized;
        var windCenter = wind.collider.bounds.center;
        var targetPos = Pos;
        // Removing the offset's component along the wind direction leaves the perpendicular
        // distance to the wind's center axis.
        var v = windCenter - targetPos;
        return (v - Vector3.Dot(v, windDir) * windDir).magnitude;
    }

    public static float GetWindZoneLength(this Wind wind)
    {
        //计算到中线的距离
        var min = wind.collider.bounds.min;
        var v = wind.collider.bounds.center - min;
        // Projecting the half-extent onto the direction gives half the length. For example, bounds
        // 4×2×10 with wind along +z give v=(2,1,5), a dot of 5 and a length of 10.
        var zoneLength = Mathf.Abs(Vector3.Dot(wind.velocity.normalized, v)) * 2;
        return zoneLength;
    }
    public static float GetWindZoneWidth(Wind wind)
    {
        //计算到中线的距离
        var min = wind.collider.bounds.min;
        var v = wind.collider.bounds.center - min;
        // Cross(dir, up) is the horizontal perpendicular. For wind along +z it is (-1,0,0), so the
        // same 4×2×10 bounds give |−2|×2 = 4.
        var zoneWidth = Mathf.Abs(Vector3.Dot(Vector3.Cross(wind.velocity.normalized, Vector3.up), v)) * 2;
        return zoneWidth;
    }

    public static void SetWindZoneDistance(this Wind wind, float distance, bool isNotify = true)
    {
        // Negative distances and colliders that are not boxes leave the zone untouched.
        if (distance < 0)
            return;
        var boxCol = wind.collider as BoxCollider;
        if (boxCol == null)
            return;
        var windVelocity = boxCol.transform.InverseTransformDirection(wind.velocity.normalized);
        var boxSize  = boxCol.size;
        var boxCenter  = boxCol.center;
        // Only wind within the 0.9 threshold of the local x or z axis resizes the box. Other
        // directions keep size and center but still notify.
        if(Mathf.Abs(windVelocity.x) > 0.9f)
        {
            // The center moves half the growth along the wind, so the upstream face stays put. For
            // example, size.x 4 to distance 6 with wind along +x gives offset 2 and center.x +1.
            var offet = distance - boxSize.x;
            boxSize.x = distance;
            boxCenter.x += Mathf.Sign(windVelocity.x) * offet * 0.5f;
        }
        else if (Mathf.Abs(windVelocity.z) > 0.9f)
        {
            var offet = distance - boxSize.z;
            boxSize.z = distance;
            boxCenter.z += Mathf.Sign(windVelocity.z) * offet * 0.5f;
        }
        boxCol.size = boxSize;
        boxCol.center = boxCenter;
        if (isNotify)
            wind.OnWindZoneChanged?.Invoke();
    }

    public static Vector3 GetWindZoneStartPosition(this Wind wind)
    {
        //得到释放区域长度的一半
        var zoneLength = GetWindZoneLength(wind);
        //风界区域的中心
        var center = wind.collider.bounds.center;
        //风行进速度方向的单位向量
        var velocity = wind.velocity.normalized;
        //计算出区域的起始点
        var start = center - velocity * zoneLength * 0.5f;
        return start;
    }
    /// <summary>
    /// 计算风在目标物体内的扩散区域
    /// </summary>
    public static Bounds GetWindSpreadZone(Bounds bounds,Wind wind)
    {
        //风界区域碰撞体
        var windBounds = wind.collider.bounds;
        //判断物体和风界是否有交集
        bool isIntersects = bounds.Intersects(windBounds);
        if (!isIntersects)
        {
            // With no overlap, the result is a zero-size bounds at the object's center.
            return new Bounds(bounds.center, Vector3.zero);
        }
        //风行进速度方向的单位向量
        var velocity = wind.velocity.normalized;
        //风界释放起始点
        var start = GetWindZoneStartPosition(wind);
        //风界区域的长度
        var zoneLength = GetWindZoneLength(wind);
        //计算目标物体到风轴中线的距离
        var boundsCenter = bounds.center;
        var min = bounds.min;
        var r1 = boundsCenter - min;
        // r is the object's extent along the wind direction.
        var r = Mathf.Abs(Vector3.Dot(velocity, r1)) * 2;
        //计算起始点到物体中心的距离
        var v = boundsCenter - start;
        // This is the stretch from the object's upstream edge to the end of the zone. For example,
        // with zone 10, center 4 from the start and r 2, the result is 10−4+1 = 7, and the center
        // sits at start+6.5, covering 3 to 10.
        var spreadLength = zoneLength - Mathf.Abs(Vector3.Dot(velocity, v)) + r * 0.5f;
        if (spreadLength <= 0)
        {
            return new Bounds(bounds.center, Vector3.zero);
        }
        spreadLength = Mathf.Clamp(spreadLength, 0, zoneLength);
        Bounds spreadZone = new Bounds();
        spreadZone.center = start + velocity * (zoneLength - spreadLength * 0.5f);
        // The along-wind axis gets spreadLength and the cross-wind axis gets the wind box size
        // less 0.1. Any direction not near x is treated as z.
        if (Mathf.Abs(velocity.x) > 0.9f)
        {
            spreadZone.size = new Vector3(spreadLength, windBounds.size.y, windBounds.size.z - 0.1f);
        }
        else
        {
            spreadZone.size = new Vector3(windBounds.size.x - 0.1f, windBounds.size.y, spreadLength);
        }
        return spreadZone;
    }
}
