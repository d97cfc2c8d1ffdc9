/*
 * Registers the objectives, now only collecting ten coins, and matches them with saved progress.
 * Init takes the saved array and fits it to the objective count, adding fresh entries or cutting
 * it down. It loads each objective's count from the entry at the same index, makes the coin
 * objective current and returns the array for the caller to keep.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class ObjectiveManager
{

    public static bool isObjectiveInProgress { get; set; }

    public static readonly Objective collect10Coins = new Objective("coins collected", 10, () => { 
        Debug.Log("Done"); 
    }, 0);

    static readonly List<Objective> _objectives = new List<Objective>();

    public static Objective currectObjective { get; set; }

    public static Objective.ObjectiveData[] Init(Objective.ObjectiveData[] data) { 
        _objectives.Add(collect10Coins);

        // Entries match by position, not by hash. Example: an empty saved array is resized to one
        // entry, and that new entry holds a current of 0.
        if (data.Length != _objectives.Count) {
            int oldSize = data.Length;
            Array.Resize(ref data, _objectives.Count);

            for (int i = 0; i < _objectives.Count; i++) {
                if (i >= oldSize) {
                    data[i] = new Objective.ObjectiveData(_objectives[i]);
                }
            }


        }

        for (int i = 0; i < _objectives.Count; i++) {
            Objective o = _objectives[i];

            o.Load(data[i]);

        }



        currectObjective = collect10Coins;

        return data;
    }



}
