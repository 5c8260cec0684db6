/*
 * An object pool held by a lazily created plain C# singleton. On first use it instantiates every
 * prefab in GameConfig.PoolSets under an inactive PoolParent, with one queue per key. GetFromPool
 * hands objects out and ReturnFromPool queues them again.
 */
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using System.ComponentModel.Design;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class PoolFactory
{
    private GameObject poolParent;
    private Dictionary<string, Queue<GameObject>> dictionaryPrefabs = new Dictionary<string, Queue<GameObject>>();

    private static PoolFactory instance {
        get {
            ExplicitInstantiate();
            return _instance;
        }
    }

    private static PoolFactory _instance = null;

    public static void ExplicitInstantiate() {
        // The pool is rebuilt when PoolParent has been destroyed, such as by a scene load, because
        // PoolParent is not kept across scenes.
        if(_instance == null || !_instance.poolParent) {
            _instance = new PoolFactory();
            _instance.InitialisePool();
        }
    }

    private void InitialisePool() {
        poolParent = new GameObject("PoolParent");
        // An inactive parent keeps every pooled child inactive in the hierarchy.
        poolParent.SetActive(false);
        foreach (PoolConfig config in GameConfig.PoolSets) {
            Queue<GameObject> queue = new Queue<GameObject>();
            for (int i = 0; i < config.count; i++) {
                GameObject g = Object.Instantiate(Resources.Load(config.path, typeof(GameObject))) as GameObject;
                g.SetActive(false);
                g.transform.SetParent(poolParent.transform, false);
                queue.Enqueue(g);
            }
            dictionaryPrefabs.Add(config.key, queue);
        }
    }

    public static GameObject GetFromPool(string key) {
        // An empty queue returns null rather than throwing. The object comes out still parented
        // under PoolParent.
        if(instance.dictionaryPrefabs[key].Count == 0) {
            return null;
        }

        return instance.dictionaryPrefabs[key].Dequeue();
    }

    public static void ReturnFromPool(GameObject g, string key){
        // Reparenting keeps the world position, and the key must be one listed in
        // GameConfig.PoolSets.
        g.transform.SetParent(instance.poolParent.transform, true);
        instance.dictionaryPrefabs[key].Enqueue(g);
    }
}
