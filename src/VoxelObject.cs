/*
 * Getters-only contract exposing prefab, preview, locked material, an int Order, and Unlocked and
 * Hidden flags.
 */
using UnityEngine;

public interface VoxelObject
{
    GameObject Prefab { get; }
    GameObject Preview { get; }
    Material LockedMat { get; }
    int Order { get; }
    bool Unlocked { get; }
    bool Hidden { get; }
}
