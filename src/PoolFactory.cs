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
        if(_instance == null) {
            _instance = new PoolFactory();
            _instance.InitialisePool();
        }
    }

    private void InitialisePool() {
    }

    public static GameObject GetFromPool(string key) {
        if(_instance.dictionaryPrefabs[key].Count == 0) {
            return null;
        }

        GameObject g = _instance.dictionaryPrefabs[key].Dequeue();
        return g;
    }

    public static void ReturnFromPool(GameObject g, string key){
        g.transform.SetParent(_instance.poolParent.transform, true);
        _instance.dictionaryPrefabs[key].Enqueue(g);
    }
}
