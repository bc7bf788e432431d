/*
 * Saves an object to an XML node and restores it from one, possibly from a wrapper node holding a
 * tag named after the class; failures show as a null node or a false result.
 */
using System.Xml;

namespace Castle.Utilities {
    public interface cauSerializable {
        /// <summary>
        /// Serialize this object into an XmlNode
        /// </summary>
        /// <returns>XmlNode if successful, else null</returns>
        XmlNode serialize();

        /// <summary>
        /// Deserialize an XmlNode into this object.
        /// </summary>
        /// <param name="node">If the node is wrapper node, this function will attempt to find a tag within this node itself matching this classes name</param>
        /// <returns>true if successful, else false</returns>
        bool deserialize( XmlNode node );
    }
}
