/*
 * Defines an inspector property attribute that carries a type and a text label, both set only at
 * construction.
 */
using UnityEngine;

namespace OBDAVIA
{
	public class StreamingAssetsLinkAttribute : PropertyAttribute
	{
		public StreamingAssetsLinkAttribute(System.Type a_type, string a_label)
		{
			LinkType = a_type;
			Label = a_label;
		}

		public System.Type LinkType { get; private set; }
		public string Label { get; private set; }
	}
}
