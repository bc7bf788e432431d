/*
 * Text area type whose factories pick a platform-specific subclass from Defines.UseCastleImpl and
 * build it from either a plain string or a shared dtTextInterface. It adds only a settable
 * ContextWindow reference to the text control behaviour it inherits.
 */
using UnityEngine;

namespace Castle
{
    public class cuiTextArea : cuiTextControlDynamic
    {
        protected cuiTextArea(cuiWindow parent, string name) : base(parent, name) { }
        protected cuiTextArea(cuiWindow parent, string val, string name) : base(parent, val, name) { }
        protected cuiTextArea(cuiWindow parent, dtTextInterface text, string name) : base(parent, text, name) { }

        /// <summary>
        /// Delegates with an empty value and an empty name.
        /// </summary>
        public static cuiTextArea makeTextArea(cuiWindow parent)
        {
            return makeTextArea(parent, string.Empty, string.Empty);
        }
        public static cuiTextArea makeTextArea(cuiWindow parent, string val, string name = "")
        {
            cuiTextArea rval = null;
            // NONE maps to cuiTextArea_Unity and UNITY3D to cuiTextArea_Unity3D. Any other value
            // returns null.
            switch (Defines.UseCastleImpl)
            {
                case Defines.CastleImplementation.NONE: rval = cuiTextArea_Unity.makeTextArea_Unity(parent, val, name); break;
                case Defines.CastleImplementation.UNITY3D: rval = cuiTextArea_Unity3D.makeTextArea_Unity3D(parent, val, name); break;
            }
            return rval;
        }
        public static cuiTextArea makeTextArea(cuiWindow parent, dtTextInterface text, string name = "")
        {
            cuiTextArea rval = null;
            switch (Defines.UseCastleImpl)
            {
                case Defines.CastleImplementation.NONE: rval = cuiTextArea_Unity.makeTextArea_Unity(parent, text, name); break;
                case Defines.CastleImplementation.UNITY3D: rval = cuiTextArea_Unity3D.makeTextArea_Unity3D(parent, text, name); break;
            }
            return rval;
        }

        protected cuiWindow contextWindow;
        /// <summary>
        /// A plain stored reference, virtual so subclasses can react when it is set.
        /// </summary>
        public virtual cuiWindow ContextWindow { set { contextWindow = value; } get { return contextWindow; } }
    }
}
