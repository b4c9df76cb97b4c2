/*
 * Reads a value for an attribute enum by dispatching the event registered for that enum's type and
 * casting the reply; an unknown enum type or a null reply gives default(T), which is 0 for int.
 */
using System;
using System.Collections.Generic;

public static class GlobalInfos
{
    private static Dictionary<Type, Enum> ValueMap = new()
    {
        { typeof(TerrainAttribute), TerrainEvent.GetAttribute },
        { typeof(LevelLogicAttribute), LevelLogicEvent.GetValue }
    };
    
    public static T Get<T>(Enum  attribute)
    {
        var type = attribute.GetType();
        
        if (!ValueMap.TryGetValue(type, out var eventType))
            return default;

        object value;
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(eventType, attribute, out value);
        
        return value == null ? default : (T)value;
    }
}
