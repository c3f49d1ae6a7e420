/*
 * Serializable holder for two lists, mods and building mods, stored by reference as passed.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ModActivationInfo
{
    public List<Mod> mods;
    public List<BuildingMod> buildingMods;


    public ModActivationInfo(List<Mod> pMods, List<BuildingMod> bMods)
    {
        this.mods = pMods;
        this.buildingMods = bMods;
    }

}
