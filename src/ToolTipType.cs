/*
 * Three tooltip kinds; Simple is 0, so it is the default.
 */
using UnityEngine;

public enum ToolTipType
{
    Simple, TechTreeUnlock, resource
}
