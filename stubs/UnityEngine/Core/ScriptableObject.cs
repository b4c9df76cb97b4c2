// Stand-in for Unity's ScriptableObject and TextAsset; written for this project, not the engine's code.
using System;
using System.Reflection;
using System.Text;
using StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            AssetDatabase.Track(so);
            so.Enable();
            return so;
        }

        /// <summary>Awake and OnEnable, as the engine sends them when the object is created or loaded.</summary>
        internal void Enable()
        {
            CallMessage("Awake");
            CallMessage("OnEnable");
        }

        private void CallMessage(string message)
        {
            for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(this, null);
                    return;
                }
            }
        }
    }

    public class TextAsset : Object
    {
        private string m_Text;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Text = text ?? "";
        }

        public string text
        {
            get { return m_Text; }
        }

        public byte[] bytes
        {
            get { return Encoding.UTF8.GetBytes(m_Text); }
        }

        /// <summary>Not in the engine's API: the asset store reads a changed file into it, as the editor reimports one.</summary>
        internal void Reimport(string text)
        {
            m_Text = text ?? "";
        }

        public override string ToString()
        {
            return m_Text;
        }
    }
}
