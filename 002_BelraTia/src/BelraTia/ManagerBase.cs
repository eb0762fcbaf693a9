using UnityEngine;

using core.foundation;
using core.system.objectpool;

namespace BelraTia
{
    /// <summary>
    /// The manager of a scene. It becomes BootStrap.currentManager when it wakes, and on Start it
    /// creates the scene's pools and then starts the scene with OnStart.
    /// </summary>
    public class ManagerBase : MonoBehaviour
    {
        protected ObjectPoolingData[] _pooling_data_by_hardcode;

        void Awake()
        {
            BootStrap.Instance.currentManager = this;
        }

        void Start()
        {
            init_pooling_data_by_hardcode();

            if (_pooling_data_by_hardcode != null)
            {
                foreach (ObjectPoolingData data in _pooling_data_by_hardcode)
                {
                    CSingleton<GlobalInstance>.Instance.poolManager.CreatePool(data);
                }
            }

            OnStart();
        }

        protected virtual void init_pooling_data_by_hardcode()
        {
        }

        protected virtual void OnStart()
        {
        }
    }
}
