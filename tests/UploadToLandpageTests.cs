/*
 * Checks AnalyzeLandingPageNode.DecryptLandingPageNode on a Product element with two encrypted
 * attributes and two encrypted child elements. Encrypt uses the same key and IV as
 * Aes.DecryptString; Aes.Create already defaults to CBC and PKCS7, so it needs no mode settings.
 * One test decrypts all four fields, the other mixes a null node and unreadable values with one
 * good field.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using UploadToLandpage;
using Xunit;

namespace Tests
{
    public class UploadToLandpageTests
    {
        private static string Encrypt(string plain)
        {
            // Fully qualified because Aes alone would mean UploadToLandpage.Aes.
            using (var aes = System.Security.Cryptography.Aes.Create())
            using (var encryptor = aes.CreateEncryptor(Encoding.UTF8.GetBytes("UploadToLandpageProductConfigKey"), Encoding.UTF8.GetBytes("LandingPageIV016")))
            {
                byte[] data = Encoding.UTF8.GetBytes(plain);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static XmlNode Node(string productCode, string serial, string url, string redirect)
        {
            var document = new XmlDocument();
            // Values are inserted without escaping; Base64 text and these plain strings contain no
            // < or &.
            document.LoadXml(string.Format(
                "<Product ProductCode=\"{0}\" Serial=\"{1}\"><UrlValue>{2}</UrlValue><Redirect>{3}</Redirect></Product>",
                productCode, serial, url, redirect));
            return document.DocumentElement;
        }

        [Fact]
        public void DecryptLandingPageNodeDecryptsEveryField()
        {
            // The non-ASCII redirect checks that multi-byte UTF-8 text survives the round trip.
            XmlNode node = Node(Encrypt("VJ-123"), Encrypt("S0001"), Encrypt("https://example.com/page?a=1"), Encrypt("ページ"));

            Assert.True(new AnalyzeLandingPageNode().DecryptLandingPageNode(ref node));

            Assert.Equal("VJ-123", node.Attributes["ProductCode"].Value);
            Assert.Equal("S0001", node.Attributes["Serial"].Value);
            Assert.Equal("https://example.com/page?a=1", node["UrlValue"].InnerText);
            Assert.Equal("ページ", node["Redirect"].InnerText);
        }

        [Fact]
        public void DecryptLandingPageNodeErrorPaths()
        {
            XmlNode none = null;
            // A null node is the one input expected to return false.
            Assert.False(new AnalyzeLandingPageNode().DecryptLandingPageNode(ref none));

            // 5 bytes is not a whole 16-byte block, so decryption fails; 16 zero bytes are a whole
            // block, and the test expects them to fail the padding check.
            string wrongLength = Convert.ToBase64String(new byte[5]);
            string badPadding = Convert.ToBase64String(new byte[16]);
            XmlNode node = Node("not base64!", wrongLength, badPadding, Encrypt("ok"));

            // Bad fields don't fail the node: it still returns true, the bad fields become empty
            // and the good one is decrypted.
            Assert.True(new AnalyzeLandingPageNode().DecryptLandingPageNode(ref node));

            Assert.Equal("", node.Attributes["ProductCode"].Value);
            Assert.Equal("", node.Attributes["Serial"].Value);
            Assert.Equal("", node["UrlValue"].InnerText);
            Assert.Equal("ok", node["Redirect"].InnerText);
        }
    }
}
