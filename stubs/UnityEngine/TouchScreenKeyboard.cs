// Stand-in of the Unity engine's on-screen keyboard: the host types into the open one and finishes it.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard current;

        public string text;
        public bool done;
        public bool active;

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
        {
            current = new TouchScreenKeyboard { text = text, active = true };
            return current;
        }
    }

    public sealed class WWW
    {
        /// <summary>Escapes as a URL's query text, a space becoming "+".</summary>
        public static string EscapeURL(string s)
        {
            return System.Uri.EscapeDataString(s).Replace("%20", "+");
        }
    }
}
