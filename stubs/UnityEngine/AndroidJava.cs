// Stand-in of the device's Java side: java/util/Locale answers with this machine's language; any other
// class is not found and throws, as it does off a device.
using System;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private const string Locale = "java/util/Locale";
        internal readonly CultureInfo locale;

        internal AndroidJavaObject(CultureInfo locale)
        {
            this.locale = locale;
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            if (className.Replace('.', '/') != Locale)
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            locale = new CultureInfo(string.Join("-", args));
        }

        public T Call<T>(string methodName, params object[] args)
        {
            // Any arguments are ignored here and the name always comes out in English, whereas
            // Java's getDisplayLanguage() with no argument names it in the default display locale.
            if (locale != null && methodName == "getDisplayLanguage")
                return (T)(object)LanguageName(locale);
            if (locale != null && methodName == "getLanguage")
                return (T)(object)locale.TwoLetterISOLanguageName;
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
        }

        /// <summary>The language alone, named in English, as Locale.getDisplayLanguage(Locale.US) names it.</summary>
        private static string LanguageName(CultureInfo culture)
        {
            while (culture.Parent != CultureInfo.InvariantCulture && culture != CultureInfo.InvariantCulture)
                culture = culture.Parent;
            return culture.EnglishName;
        }

        /// <summary>
        /// Empty in this stub, while Unity's Dispose frees the Java object reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base((CultureInfo)null)
        {
            if (className.Replace('.', '/') != "java/util/Locale")
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (methodName == "getDefault")
                return (T)(object)new AndroidJavaObject(CultureInfo.CurrentUICulture);
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "US")
                return (T)(object)new AndroidJavaObject(new CultureInfo("en-US"));
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
        }
    }
}
