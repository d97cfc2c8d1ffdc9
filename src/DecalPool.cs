using UnityEngine;

/// <summary>
/// size copies of a smudge prefab, handed out in turn, the oldest again once all are out.
/// </summary>
[System.Serializable]
public class DecalPool {
    public Transform prefab;
    public int size = 100;

    private Transform[] _items;
    private int _next;

    public void Init() {
        _items = new Transform[size];
        for (int i = 0; i < size; i++) {
            _items[i] = Object.Instantiate(prefab);
            _items[i].gameObject.SetActive(false);
        }
    }

    public Transform Pick() {
        Transform item = _items[_next];
        _next = (_next + 1) % _items.Length;
        item.gameObject.SetActive(true);
        return item;
    }

    public void Clear() {
        for (int i = 0; i < _items.Length; i++) {
            _items[i].gameObject.SetActive(false);
        }
        _next = 0;
    }
}
