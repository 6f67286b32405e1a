/*
 * Keeps inactive GameObjects in first-in, first-out queues keyed by a string, behind a lazily
 * created singleton; callers here use object tags as keys. Add deactivates and queues an object,
 * and the Get overloads hand back the oldest one still inactive, so the caller must activate it.
 * Events report each add and each removal of a pooled object by key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public delegate void PoolManagerEvent(string poolName);

public class PoolManager 
{
    private static PoolManager _instance;
    private Dictionary<string, Queue<GameObject>> _pool;

    private PoolManager()
    {
        _pool = new Dictionary<string, Queue<GameObject>>();
    }

    public static PoolManager Instance {
		get {
		    if (_instance == null) {
		        _instance = new PoolManager();
		    }
			return _instance;
		}
	}

    public event PoolManagerEvent OnAddedObjet;
    public event PoolManagerEvent OnRemoveObject;

    public void Init()
    {
        // The next Instance access builds a new empty pool; objects and event handlers held by the
        // old one are no longer reachable through Instance.
        _instance = null;
    }

    public void Add(string key, GameObject obj)
    {
        obj.SetActive(false);

        if (!_pool.ContainsKey(key))
            _pool.Add(key, new Queue<GameObject>());

        // There is no duplicate check, so adding the same object twice queues it twice.
        _pool[key].Enqueue(obj);
        if (OnAddedObjet != null)
            OnAddedObjet(key);
    }

    public GameObject Get(string key)
    {
        if (_pool.ContainsKey(key) && _pool[key].Count > 0)
        {
            if (OnRemoveObject != null)
                OnRemoveObject(key);

            return _pool[key].Dequeue();
        }

        return null;
    }

    public GameObject Get(string key, GameObject obj)
    {
        if (!_pool.ContainsKey(key))
            _pool.Add(key, new Queue<GameObject>());

        // On an empty queue a fresh inactive copy of obj is made; OnRemoveObject fires only when a
        // pooled object is dequeued.
        if (_pool[key].Count == 0)
        {
            var tempObj = (GameObject)GameObject.Instantiate(obj);
            tempObj.SetActive(false);
            return tempObj;
        }
        else
        {
            if (OnRemoveObject != null)
                OnRemoveObject(key);
            return _pool[key].Dequeue();
        }
    }
}
