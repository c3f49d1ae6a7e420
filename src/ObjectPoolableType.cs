/// <summary>
/// Four pooled-object kinds, from OceanFloorType (0) through HighSwimming (3).
/// </summary>
public enum ObjectPoolableType { OceanFloorType, LowSwiming, MidSwimming, HighSwimming }
