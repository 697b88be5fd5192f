using NorviDex.Resources;
using System.Xml;

namespace NorviDex.Source.Common
{
    class XmlUtil
    {
        /// <summary>
        /// Extracts the value of the ListID node from the given node
        /// </summary>
        /// <param name="node">node to extract the value from</param>
        public static string GetListIdFromNode(XmlNode node)
        {
            if (node == null)
            {
                return "";
            }
            // Returns an empty string for a null node or a node that has no ListID child.
            return GetValueOfNode(node.SelectSingleNode(ConstStrings.ListID));
        }
        /// <summary>
        /// Extracts the value of the given node
        /// </summary>
        /// <param name="node">node to extract the value from</param>
        public static string GetValueOfNode(XmlNode node)
        {
            if (node != null)
            {
                // Takes the text of the first child; a node with no children gives an empty string.
                return node.FirstChild == null ? "" : node.FirstChild.InnerText;
            }
            return "";
        }
        /// <summary>
        /// Extracts the value of the node from the given node
        /// </summary>
        /// <param name="node">node from which the child node is fetched</param>
        /// <param name="xpath">XPath of the child node to be fetched</param>
        public static string GetValueOfChildNode(XmlNode node, string xpath)
        {
            // A blank path or a null node gives an empty string.
            if (string.IsNullOrWhiteSpace(xpath) || node == null)
            {
                return "";
            }
            return GetValueOfNode(node.SelectSingleNode(xpath));
        }
        /// <summary>
        /// Extracts the value of the node selected by the given XPath expression
        /// </summary>
        public static string GetValueByExpression(XmlNode node, string expression)
        {
            // An empty expression is not caught here, only null.
            if (expression == null || node == null)
            {
                return "";
            }
            return GetValueOfNode(node.SelectSingleNode(expression));

        }
        /// <summary>
        /// This method looks for the attribute in the given node and returns its value
        /// </summary>
        public static string GetValueOfNodeAttribute(XmlNode node, string attributeKey)
        {
            if (node != null)
            {
                // Attributes is null for nodes that are not elements.
                XmlAttribute attribute = node.Attributes[attributeKey];
                if ((attribute != null) && (attribute.Value != null))
                {
                    return attribute.Value;
                }

            }
            return string.Empty;
        }

    }
}
