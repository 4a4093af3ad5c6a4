/*
 * Pairs an id with a color number; UserData keeps a list of these.
 */
using UnityEngine;

public class HighProbabilityMapInfo
{

    public int id;
    public int color;
}
