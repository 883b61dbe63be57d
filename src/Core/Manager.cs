using UnityEngine;

namespace TelneDor.Core
{
    public abstract class Manager<T> : Singleton<T> where T : MonoBehaviour
    {
        public virtual void Awake()
        {
            if (Singleton<T>.IsVaild)
            {
                throw new UnityException("Duplicated manager");
            }

            Singleton<T>._instance = this as T;
            Object.DontDestroyOnLoad(gameObject);
        }
    }
}
