/*
 * Base for singletons that survive scene loads. Awake throws when IsVaild already reports true;
 * otherwise it registers this object as the instance and keeps it across scene loads, so any
 * override must call base.Awake.
 */
using UnityEngine;

namespace TelneDor.Core
{
    public abstract class Manager<T> : Singleton<T> where T : MonoBehaviour
    {
        public virtual void Awake()
        {
            if (IsVaild)
            {
                throw new UnityException("Duplicated manager");
            }

            _instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
    }
}
