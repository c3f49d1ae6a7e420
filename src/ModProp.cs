/*
 * One mod property: a name, a boxed value, a field Type, a header flag and a UnityAction<object>
 * callback.
 */
using System;
using UnityEngine.Events;

public struct ModProp
{
    public string propertyName;
    public object propertyValue;
    public Type fieldType;
    public bool header;
    public UnityAction<object> callback;
}
