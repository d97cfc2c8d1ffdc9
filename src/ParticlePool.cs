using UnityEngine;

/// <summary>
/// Copies of one particle system, handed out in turn, the oldest again once all are out.
/// </summary>
public class ParticlePool {
    private ParticleSystem[] _items;
    private int _next;

    public ParticlePool(ParticleSystem prefab, int count) {
        _items = new ParticleSystem[count];
        for (int i = 0; i < count; i++) {
            _items[i] = Object.Instantiate(prefab);
            _items[i].gameObject.SetActive(false);
        }
    }

    public Transform Pick(Material mat) {
        ParticleSystem item = _items[_next];
        _next = (_next + 1) % _items.Length;
        item.GetComponent<Renderer>().sharedMaterial = mat;
        return item.transform;
    }

    public void Reset() {
        for (int i = 0; i < _items.Length; i++) {
            _items[i].gameObject.SetActive(false);
        }
    }
}
