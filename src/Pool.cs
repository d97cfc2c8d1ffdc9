/*
 * Keeps a fixed ring of instantiated copies, and Item.Init makes each one inactive at once. Pick
 * activates the next copy in ring order without consulting IsReadyToPick, so a copy still showing
 * is taken over. Callers hide copies through Return.
 */
using UnityEngine;

/// <summary>
/// count copies of one object, handed out in turn, the oldest again once all are out.
/// </summary>
public class Pool<T> where T : Component {
    private class Item : IPoolable<T> {
        public T Object { get; private set; }
        public Transform cachedTransform { get; private set; }

        public bool IsVisible {
            get { return Object.gameObject.activeSelf; }
        }

        public Item(T obj) {
            Object = obj;
        }

        public void Init() {
            cachedTransform = Object.transform;
            Return();
        }

        public void Pick() {
            Object.gameObject.SetActive(true);
        }

        public void Return() {
            Object.gameObject.SetActive(false);
        }

        public bool IsReadyToPick() {
            return !IsVisible;
        }

        public void ResetObject() {
            Return();
        }
    }

    private Item[] _items;
    private int _next;

    /// <summary>
    /// With a count of 0, Pick has no item to index and throws.
    /// </summary>
    public Pool(T prefab, int count) {
        _items = new Item[count];
        for (int i = 0; i < count; i++) {
            _items[i] = new Item(UnityEngine.Object.Instantiate(prefab));
            _items[i].Init();
        }
    }

    public IPoolable<T> Pick() {
        Item item = _items[_next];
        // With 3 copies, picks go 0, 1, 2, 0.
        _next = (_next + 1) % _items.Length;
        item.Pick();
        return item;
    }
}
