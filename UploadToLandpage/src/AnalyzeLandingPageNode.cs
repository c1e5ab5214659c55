/*
 * Decrypts one downloaded product configuration element in place: its ProductCode and Serial
 * attributes and the text of its UrlValue and Redirect children each go through Aes.DecryptString
 * and are written back.
 */
using System.Xml;

namespace UploadToLandpage
{
    /// <summary>
    /// 解析下载下来的产品配置
    /// </summary>
    public class AnalyzeLandingPageNode
    {
        /// <summary>
        /// 解密单个产品配置节点
        /// </summary>
        public bool DecryptLandingPageNode(ref XmlNode node)
        {
            // Stays false only when node is null; every other path returns true.
            bool result = false;
            string strDecryptData = string.Empty;

            if (null == node)
            { return result; }

            // The element is edited in place, so changes show in the caller's document without
            // reassigning node.
            XmlElement nodeElement = (XmlElement)node;
            // Missing or empty attributes are skipped, since GetAttribute returns an empty string
            // for an absent one.
            if (!string.IsNullOrEmpty(nodeElement.GetAttribute("ProductCode")))
            {
                Aes.DecryptString(nodeElement.GetAttribute("ProductCode"), ref strDecryptData);
                nodeElement.SetAttribute("ProductCode", strDecryptData);
            }
            if (!string.IsNullOrEmpty(nodeElement.GetAttribute("Serial")))
            {
                Aes.DecryptString(nodeElement.GetAttribute("Serial"), ref strDecryptData);
                nodeElement.SetAttribute("Serial", strDecryptData);
            }

            XmlNodeList childNodeList = nodeElement.ChildNodes;
            if(null==childNodeList)
            {
                result = true;
                return result;
            }
            XmlElement childNodeElement;
            // Only children named exactly UrlValue or Redirect are rewritten; other children keep
            // their content.
            foreach (XmlNode childNode in childNodeList)
            {
                childNodeElement = (XmlElement)childNode;
                if (childNodeElement.Name == "UrlValue")
                {//解密Url
                    Aes.DecryptString(childNodeElement.InnerText, ref strDecryptData);
                    childNodeElement.InnerText = strDecryptData;
                }
                else if (childNodeElement.Name == "Redirect")
                {//解密Redirect字段
                    Aes.DecryptString(childNodeElement.InnerText, ref strDecryptData);
                    childNodeElement.InnerText = strDecryptData;
                }
            }
            result = true;
            return result;
        }
    }
}
