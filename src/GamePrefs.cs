/*
 * Static settings that last across scenes. A levelSeed of −1 makes GameManager draw a new random
 * seed.
 */
using SVGImporter;
using UnityEngine;

public static class GamePrefs
{
    internal static object musicIndex;

    public static GameObject[] roomPrefabs = new GameObject[0];
    public static SVGAsset[] overlays = new SVGAsset[0];
    
    public static int levelSeed = -1;
}
