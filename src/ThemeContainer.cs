/*
 * Data-only asset for one theme: materials, a music clip, an icon, numeric settings and the list
 * of layout groups. It has no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ThemeContainer : ScriptableObject {
    public int euler = 45;
    public float tileScale = 7.6f;
    
    public int order;
    public Material groundMat;
    public Material powerUpMat;

    public int scoreNeededToNextWorld;

    public Vector3 sunEuler;
    public int lifes;
    public int index;

    public AudioClip music;

    public float musicPith = 1f;

    public List<ProceduralGround.LayoutGroup> groups = new List<ProceduralGround.LayoutGroup>();

    public Sprite icon;

    public Material[] materials;
    public Material[] groundMaterials;
}
