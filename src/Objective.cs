/*
 * Tracks progress toward a counted goal. Increment raises the count and reports whether the target
 * is reached, and Reward runs the given action. ObjectiveData stores the hash and count for
 * saving, but Load restores only the count.
 */
using System;
using UnityEngine;

public class Objective {
    int _target, _current;
    string _desc;
    Action _reward;
    int _hash;

    string _startTime;
    float _minutesToWait;

    public Objective(string desc, int target, Action reward, int hash) {
        _desc = desc;
        _target = target;
        _reward = reward;
        _hash = hash;
    }

    public bool isCompleted { get { return _current >= _target; } }

    public override string ToString() {

      
        // Example: "3/10 coins collected".
        return string.Format("{0}/{1} {2}", _current, _target, _desc);
    }

    public void Reward() {
        _reward();
    }

    public bool Increment() {
        _current++;
        return _current >= _target;
    }
        
    [Serializable]
    public class ObjectiveData {
        public int hash;
        public int current;
        public string startTime;


        public ObjectiveData(Objective o) {
            hash = o._hash;
            current = o._current;
        }
    }

    public void Load(ObjectiveData data) {
        _current = data.current;
    }
  

}
