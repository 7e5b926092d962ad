using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps instances of one prefab for reuse. Free objects are inactive and sit under the pool;
/// allocated ones are active, under _pAutoReparent when it is set. The pool can also be made with
/// new, with no object of its own: free objects then sit at the scene root.
/// </summary>
public class PrefabPool : MonoBehaviour
{
    #region Types
    /// <summary> Told to components on a pooled object's root. </summary>
    public interface IPoolCallbacks
    {
        void OnInstantiated(PrefabPool pool);
        void OnAllocatedFromPool();
        void OnReturnToPool();
    }

    /// <summary> kNewOnCreated: when no object is free, a new one is instantiated. </summary>
    public enum EAllocateStrategy { kNewOnCreated }

    /// <summary> kFreeOnFilled: when the pool holds its size and all are in use, the oldest allocated one is freed and handed out again. </summary>
    public enum EReclaimStrategy { kFreeOnFilled }
    #endregion

    #region Variables
    private const string LOG_TAG = "[PrefabPool] ";

    [SerializeField] private GameObject _usingPrefab;

    /// <summary> How many objects ReserveMemoryMaximum fills the pool to, and the most it holds unless it may exceed it; 0 sets no limit. </summary>
    [SerializeField] private int _size;

    [SerializeField] private bool _canExceedSize;

    private EAllocateStrategy _allocateStrategy;
    private EReclaimStrategy _reclaimStrategy;
    private readonly Stack<GameObject> _free = new Stack<GameObject>();
    private readonly List<GameObject> _allocated = new List<GameObject>();
    private Action<GameObject> _onSetObjStateAllocated;
    private Action<GameObject> _onSetObjStateFree;

    public GameObject _pUsingPrefab => _usingPrefab;

    /// <summary> Where allocated objects are parented; null leaves them where they were freed. </summary>
    public Transform _pAutoReparent { get; set; }

    public int _pCount => _free.Count + _allocated.Count;
    #endregion

    #region Set-up
    /// <summary> A pool of the prefab on a new object under parent, filled to size. </summary>
    public static PrefabPool New(GameObject prefab, Transform parent, int size)
    {
        GameObject poolObject = new GameObject(prefab.name + " " + LOG_TAG.Trim());
        poolObject.transform.SetParent(parent, false);
        PrefabPool pool = poolObject.AddComponent<PrefabPool>();
        pool._usingPrefab = prefab;
        pool._size = size;
        pool.Initialise().ReserveMemoryMaximum();
        return pool;
    }

    public void SetUsingGameObject(GameObject prefab) { _usingPrefab = prefab; }

    public void SetAllocateStrategy(EAllocateStrategy strategy, bool canExceedSize = false)
    {
        _allocateStrategy = strategy;
        _canExceedSize = canExceedSize;
    }

    public void SetReclaimStrategy(EReclaimStrategy strategy) { _reclaimStrategy = strategy; }

    public void SetOnSetObjStateAllocated(Action<GameObject> onAllocated) { _onSetObjStateAllocated = onAllocated; }

    public void SetOnSetObjStateFree(Action<GameObject> onFree) { _onSetObjStateFree = onFree; }

    /// <summary> The lists are ready from construction; this hands back the pool for chained set-up. </summary>
    public PrefabPool Initialise() { return this; }

    /// <summary> Instantiates count more free objects. </summary>
    public void ReserveMemory(int count)
    {
        for (int i = 0; i < count && _usingPrefab != null; i++)
            FreeObject(CreateObject());
    }

    public void ReserveMemoryMaximum() { ReserveUntilCountExists(_size); }

    public void ReserveUntilCountExists(int count) { ReserveMemory(count - _pCount); }
    #endregion

    #region Use
    /// <summary> A free object made active; when none is free, a new one (kNewOnCreated) or a reclaimed one, or null without a prefab. </summary>
    public GameObject AllocateObject()
    {
        if (_free.Count == 0)
        {
            if (_reclaimStrategy == EReclaimStrategy.kFreeOnFilled && _size > 0 && _pCount >= _size && !_canExceedSize && _allocated.Count > 0)
                FreeObject(_allocated[0]);
            else if (_usingPrefab == null)
            {
                Debug.LogError(LOG_TAG + name + " has no prefab to instantiate");
                return null;
            }
            else
                _free.Push(CreateObject());
        }
        GameObject obj = _free.Pop();
        _allocated.Add(obj);
        if (_pAutoReparent != null)
            obj.transform.SetParent(_pAutoReparent, false);
        obj.SetActive(true);
        foreach (IPoolCallbacks callbacks in obj.GetComponents<IPoolCallbacks>())
            callbacks.OnAllocatedFromPool();
        _onSetObjStateAllocated?.Invoke(obj);
        return obj;
    }

    /// <summary> Deactivates the object and keeps it under the pool for reuse. </summary>
    public void FreeObject(GameObject obj)
    {
        if (obj == null || _free.Contains(obj))
            return;
        if (_allocated.Remove(obj))
        {
            foreach (IPoolCallbacks callbacks in obj.GetComponents<IPoolCallbacks>())
                callbacks.OnReturnToPool();
            _onSetObjStateFree?.Invoke(obj);
        }
        obj.SetActive(false);
        obj.transform.SetParent(transform, false);
        _free.Push(obj);
    }

    /// <summary> Frees every allocated object. </summary>
    public void FreeAllObjects()
    {
        foreach (GameObject obj in _allocated.ToArray())
            FreeObject(obj);
    }

    /// <summary> AllocateObject, FreeObject and FreeAllObjects by the names the HUD's pools are called with. </summary>
    public GameObject TakeFromPool() { return AllocateObject(); }

    public void ReturnToPool(Component component) { FreeObject(component.gameObject); }

    public void ForceReleaseAllSpawned() { FreeAllObjects(); }

    private GameObject CreateObject()
    {
        GameObject obj = Instantiate(_usingPrefab, transform);
        foreach (IPoolCallbacks callbacks in obj.GetComponents<IPoolCallbacks>())
            callbacks.OnInstantiated(this);
        return obj;
    }
    #endregion
}
