// Stand-in for UnityEngine.ScriptableObject: a data asset; CreateInstance sends Awake and OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            EngineHost.RegisterAsset(so);
            EngineHost.Send(so, "Awake", new object[0]);
            EngineHost.Send(so, "OnEnable", new object[0]);
            return so;
        }
    }
}
