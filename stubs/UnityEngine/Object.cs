// Stand-in of the Unity engine's Object: names, destruction at the end of the frame, copies and look-ups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && this == null);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // This gives the short type name, as "Player (GameObject)", while Unity prints the
            // full one, as "Player (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            Runtime.ScheduleDestroy(obj);
        }

        public static void Destroy(Object obj, float t)
        {
            // The delay t is ignored here and the object goes at the end of the current frame, as
            // with Destroy(obj), while Unity waits t seconds first.
            Runtime.ScheduleDestroy(obj);
        }

        public static void DestroyObject(Object obj)
        {
            Runtime.ScheduleDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Runtime.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            return Runtime.Instantiate(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Runtime.Instantiate(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Runtime.Instantiate(original, null, null);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Runtime.SceneObjects().Where(g => g.activeInHierarchy))
            {
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                found.AddRange(go.components.Where(c => type.IsInstanceOfType(c)));
            }
            var typed = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(typed);
            return typed;
        }

    }
}
