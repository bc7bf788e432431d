// Stand-in for the game engine (UnityEngine): the on-screen keyboard. Nothing is shown: the open
// keyboard takes the text typed before each frame (Input.inputString), Backspace removes the last
// character and Return closes it.
namespace UnityEngine
{
    public sealed class TouchScreenKeyboard
    {
        static TouchScreenKeyboard open;

        public string text { get; private set; }
        public static bool visible { get { return open != null; } }

        public static TouchScreenKeyboard Open(string text)
        {
            open = new TouchScreenKeyboard { text = text ?? string.Empty };
            return open;
        }

        /// <summary>Called by the frame loop with the text typed since the last frame.</summary>
        internal static void Take(string typed)
        {
            foreach (char ch in typed)
            {
                if (open == null) return;
                if (ch == '\n') open = null;
                else if (ch == '\b') open.text = open.text.Length > 0 ? open.text.Substring(0, open.text.Length - 1) : open.text;
                else open.text += ch;
            }
        }
    }
}
