namespace core.system.objectpool
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// One pool: its id, the Resources path of its prefab, how many objects are made up front and
    /// how many idle objects it keeps.
    /// </summary>
    public class ObjectPoolingData
    {
        public string poolId;
        public string pathname;
        public int initCount;
        public int maxCount;
    }

    /// <summary>
    /// Marks an object taken from a pool; Return hands it back.
    /// </summary>
    public class PooledObject : MonoBehaviour
    {
        internal ObjectPool _pool;

        public void Return()
        {
            if (_pool != null)
            {
                _pool.Put(this);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Idle objects wait inactive under a root object of the scene named after the pool, so they
    /// go with the scene. Past maxCount idle objects, returned ones are destroyed.
    /// </summary>
    public class ObjectPool
    {
        ObjectPoolingData _data;
        GameObject _prefab;
        GameObject _root;
        Stack<PooledObject> _idle = new Stack<PooledObject>();

        public ObjectPool(ObjectPoolingData data_)
        {
            _data = data_;
            _prefab = Resources.Load<GameObject>(data_.pathname);
            for (int i = 0; i < data_.initCount; i++)
            {
                PooledObject obj = Make();
                if (obj == null)
                {
                    break;
                }
                Put(obj);
            }
        }

        PooledObject Make()
        {
            if (_prefab == null)
            {
                return null;
            }
            GameObject go = Object.Instantiate(_prefab);
            PooledObject pooled = go.GetComponent<PooledObject>();
            if (pooled == null)
            {
                pooled = go.AddComponent<PooledObject>();
            }
            pooled._pool = this;
            return pooled;
        }

        public GameObject Get()
        {
            while (_idle.Count > 0)
            {
                PooledObject obj = _idle.Pop();
                if (obj != null)
                {
                    obj.transform.SetParent(null, false);
                    obj.gameObject.SetActive(true);
                    return obj.gameObject;
                }
            }
            PooledObject made = Make();
            return made != null ? made.gameObject : null;
        }

        internal void Put(PooledObject obj_)
        {
            if (_idle.Count >= _data.maxCount)
            {
                Object.Destroy(obj_.gameObject);
                return;
            }
            if (_root == null)
            {
                _root = new GameObject(_data.poolId);
                _root.SetActive(false);
            }
            obj_.transform.SetParent(_root.transform, false);
            obj_.gameObject.SetActive(false);
            _idle.Push(obj_);
        }
    }

    /// <summary>
    /// The pools of the running scene, by pool id.
    /// </summary>
    public class ObjectPoolManager
    {
        Dictionary<string, ObjectPool> _pools = new Dictionary<string, ObjectPool>();

        public void CreatePool(ObjectPoolingData data_)
        {
            _pools[data_.poolId] = new ObjectPool(data_);
        }

        /// <summary>
        /// An active object of the pool, or null for a pool that was never created.
        /// </summary>
        public GameObject Get(string pool_id_)
        {
            ObjectPool pool;
            return _pools.TryGetValue(pool_id_, out pool) ? pool.Get() : null;
        }
    }
}
