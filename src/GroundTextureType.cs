/*
 * Eight ground textures valued 0 to 7, with Sand1 first and Concrete last.
 */
using UnityEngine;


public enum GroundTextureType
{
    Sand1, Sand2, Sand3, Rock1, Rock2, Rock3, SilicaSand, Concrete
}
