/*
 * Creates text entries whose raw value is "$" plus another text's UID; the static factory
 * constructs the alias, then stores that reference string.
 */
using UnityEngine;

namespace Castle {
	public class dtTextAlias : dtText {

		protected dtTextAlias(dtManager manager, string uid) : base(manager, uid) {}

		public static dtTextAlias makeTextAlias(dtManager manager, string uid, dtTextInterface aliasedText){
			dtTextAlias alias = new dtTextAlias(manager, uid);
			alias.setAlias(aliasedText);
			return alias;
		}

		private void setAlias(string aliasedText){
			RawValue = makeAlias(aliasedText);
		}

		private void setAlias(dtTextInterface text){
			RawValue = makeAlias(text);
		}

		/// <summary>
		/// A text whose UID is "title" yields "$title", the same as the string overload given
		/// "title".
		/// </summary>
		public static string makeAlias(dtTextInterface text){
			return "$"+text.getUID();
		}

		public static string makeAlias(string uid){
			return "$"+uid;
		}
	}
}
