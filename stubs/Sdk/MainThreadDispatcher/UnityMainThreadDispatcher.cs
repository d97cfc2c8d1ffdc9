// Stand-in for the UnityMainThreadDispatcher plug-in: coroutines queued from any thread start in its
// Update, on the main loop, as coroutines of the dispatcher. Instance() finds the one in the scene, or
// makes one on a DontDestroyOnLoad object.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    static UnityMainThreadDispatcher s_instance;
    readonly Queue<Action> m_queue = new Queue<Action>();

    public static UnityMainThreadDispatcher Instance()
    {
        if (!s_instance) s_instance = FindObjectOfType<UnityMainThreadDispatcher>();
        if (!s_instance)
        {
            GameObject go = new GameObject("UnityMainThreadDispatcher");
            DontDestroyOnLoad(go);
            s_instance = go.AddComponent<UnityMainThreadDispatcher>();
        }
        return s_instance;
    }

    void Awake()
    {
        if (!s_instance) s_instance = this;
    }

    void Update()
    {
        lock (m_queue)
        {
            while (m_queue.Count > 0) m_queue.Dequeue().Invoke();
        }
    }

    public void Enqueue(IEnumerator action)
    {
        lock (m_queue)
        {
            m_queue.Enqueue(() => StartCoroutine(action));
        }
    }
}
