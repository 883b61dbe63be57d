using UnityEngine;

namespace TelneDor.Services
{
    /// <summary>
    /// Base of the settings assets. Load gives the asset of a type from Resources, named after the type, else a new
    /// instance with its field defaults. Where the asset has a configObject, the remote config section stored under
    /// its Key is laid over that object's fields.
    /// </summary>
    public abstract class ModuleData : ScriptableObject
    {
        protected virtual string Key { get { return GetType().Name; } }

        protected virtual object configObject { get { return null; } }

        protected static T Load<T>() where T : ModuleData
        {
            var data = Resources.Load<T>(typeof(T).Name);
            if (data == null)
            {
                data = CreateInstance<T>();
            }

            var config = data.configObject;
            var section = config == null ? null : RemoteConfig.GetSection(data.Key);
            if (section != null)
            {
                JsonUtility.FromJsonOverwrite(section, config);
            }
            return data;
        }
    }
}
