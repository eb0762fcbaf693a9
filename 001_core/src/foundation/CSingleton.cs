/*
 * Gives each MonoBehaviour subclass T one shared instance, looked up on first access. An existing
 * scene object of type T is reused; otherwise a new GameObject named after T is created, given the
 * component and kept across scene loads. Once any instance's OnDestroy has run, Instance returns
 * null for that T from then on.
 */
using UnityEngine;
using System;

namespace core.foundation {
    /// <summary>
    /// Example :
    /// void main() {
    ///     Singleton.Instance.doSomewings();
    /// }
    /// </summary> 
    public abstract class CSingleton<T> : MonoBehaviour where T : MonoBehaviour {
        static private object _lock = new object();
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so the lock, the quitting
        /// flag and the instance are separate for each T.
        /// </summary>
        static private bool _applicationIsQuitting = false;

        /// <summary>
        /// private singleton variable.
        /// </summary > 
        private static T _instance;

        /// <summary>
        /// singleton property.
        /// </summary > 
        public static T Instance
        {
            get
            {
                if(_applicationIsQuitting) {
                    return null;
                }

                lock(_lock) {
                    if(_instance == null) {
                        UnityEngine.Object[] tempInstance = FindObjectsOfType(typeof(T));

                        // More than one existing instance yields null and nothing is cached, so
                        // each later access searches the scene again.
                        if(tempInstance != null && tempInstance.Length > 1) {
                            return null;
                        } else if(tempInstance == null || tempInstance.Length == 0) {
                            GameObject tempGameObject = new GameObject();
                            _instance = tempGameObject.AddComponent<T>();
                            tempGameObject.name = typeof(T).ToString();

                            DontDestroyOnLoad(tempGameObject);
                        } else {
                            _instance = (T)tempInstance[0];
                        }
                    }

                    return _instance;
                }
            }
        }



        // OnDestroy 이벤트 호출...
        protected virtual void OnDestroy() {
            _applicationIsQuitting = true;
        }
    }
}
