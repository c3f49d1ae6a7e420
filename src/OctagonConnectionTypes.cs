/*
 * Flag bits 1, 2 and 4; Tunnel | PowerLine is 3, and 0 has no name.
 */
using System;

[Serializable]
[Flags]
public enum OctagonConnectionTypes
{
    Tunnel = 1 << 0,
    PowerLine = 1 << 1,
    BuildingModule = 1 << 2,
}
