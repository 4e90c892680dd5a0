/*
 * Keeps per-player setup in static lists plus a player count; Start keeps the host object alive
 * across scene loads, and Reset empties all four lists and sets numPlayers back to -1.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersistentPlayerInfo : MonoBehaviour
{
    public static int numPlayers = -1;
    public static List<Color> colors = new List<Color>();
    public static List<int> controllers = new List<int>();
    public static List<int> hatIndices = new List<int>();
    public static List<int> colorIndices = new List<int>();

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    public static void Reset()
    {
        controllers.Clear();
        colors.Clear();
        hatIndices.Clear();
        colorIndices.Clear();
        numPlayers = -1;
    }
}
