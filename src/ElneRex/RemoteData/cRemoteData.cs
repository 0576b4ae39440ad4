using System;
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace ElneRex.RemoteData
{
    /// <summary>
    /// One named remote data set, as received: an XML document (read with GetNodeFromXML and the
    /// Get...FromXml value getters) or a JSON string (GetJsonString).
    /// In XML a value is the text of a child element named by its key, e.g.
    /// &lt;tweakables&gt;&lt;batPrice&gt;250&lt;/batPrice&gt;&lt;/tweakables&gt;; numbers use '.' for decimals.
    /// </summary>
    public class cRemoteData
    {
        private string m_szName;
        private string m_szText;
        private XmlDocument m_XmlDocument;

        internal cRemoteData(string szName)
        {
            m_szName = szName;
            m_szText = string.Empty;
        }

        /// <summary>
        /// Takes new contents for this data set. XML that does not parse leaves no document, so
        /// every XML getter returns its default.
        /// </summary>
        internal void SetContents(string szText, bool bIsXml)
        {
            m_szText = szText ?? string.Empty;
            m_XmlDocument = null;

            if (bIsXml)
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    document.LoadXml(m_szText);
                    m_XmlDocument = document;
                }
                catch (XmlException e)
                {
                    Debug.LogError("Remote data '" + m_szName + "' is not valid XML: " + e.Message);
                }
            }
        }

        /// <summary>
        /// The raw contents of the data set (the JSON text for a JSON data set).
        /// </summary>
        public string GetJsonString()
        {
            return m_szText;
        }

        /// <summary>
        /// The first element named szName: the parent itself or one inside it, or, with no parent,
        /// anywhere in the document. Null when there is none.
        /// </summary>
        public XmlNode GetNodeFromXML(string szName, XmlNode parent = null)
        {
            if (parent == null)
            {
                if (m_XmlDocument == null)
                    return null;
                parent = m_XmlDocument.DocumentElement;
            }
            return FindElement(parent, szName);
        }

        public string GetStringFromXml(string szKey, XmlNode node, string szDefault = "")
        {
            XmlNode valueNode = FindValueNode(szKey, node);
            if (valueNode == null)
                return szDefault;

            return valueNode.InnerText.Trim();
        }

        public int GetIntFromXml(string szKey, XmlNode node, int nDefault)
        {
            string szValue = GetStringFromXml(szKey, node, null);
            if (szValue == null)
                return nDefault;

            int nValue;
            if (int.TryParse(szValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue))
                return nValue;

            Debug.LogWarning("Remote data '" + m_szName + "': " + szKey + " is not a whole number: " + szValue);
            return nDefault;
        }

        public float GetFloatFromXml(string szKey, XmlNode node, float fDefault)
        {
            string szValue = GetStringFromXml(szKey, node, null);
            if (szValue == null)
                return fDefault;

            float fValue;
            if (float.TryParse(szValue, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
                return fValue;

            Debug.LogWarning("Remote data '" + m_szName + "': " + szKey + " is not a number: " + szValue);
            return fDefault;
        }

        /// <summary>
        /// "true"/"false" (any case), or a whole number where 0 is false.
        /// </summary>
        public bool GetBoolFromXml(string szKey, XmlNode node, bool bDefault)
        {
            string szValue = GetStringFromXml(szKey, node, null);
            if (szValue == null)
                return bDefault;

            bool bValue;
            if (bool.TryParse(szValue, out bValue))
                return bValue;

            int nValue;
            if (int.TryParse(szValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue))
                return nValue != 0;

            Debug.LogWarning("Remote data '" + m_szName + "': " + szKey + " is not true or false: " + szValue);
            return bDefault;
        }

        /// <summary>
        /// The child element of node named szKey; null when node is null or has no such child.
        /// </summary>
        private static XmlNode FindValueNode(string szKey, XmlNode node)
        {
            if (node == null || string.IsNullOrEmpty(szKey))
                return null;

            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && string.Equals(child.Name, szKey, StringComparison.Ordinal))
                    return child;
            }
            return null;
        }

        private static XmlNode FindElement(XmlNode node, string szName)
        {
            if (node == null)
                return null;

            if (node.NodeType == XmlNodeType.Element && string.Equals(node.Name, szName, StringComparison.Ordinal))
                return node;

            foreach (XmlNode child in node.ChildNodes)
            {
                XmlNode found = FindElement(child, szName);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
