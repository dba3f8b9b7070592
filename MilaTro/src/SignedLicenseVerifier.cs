/*
 * Checks a licence given as XML text: it confirms the root's serialnumber child matches the
 * expected serial, takes out the base64 signature child, re-serialises the rest in a fixed byte
 * form, hashes it and verifies the signature with RSA against a stored public key. The algorithm
 * chosen in the constructor both computes the hash and, by its name, supplies the OID given to
 * RSA, so both must match how the licence was signed.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

internal class SignedLicenseVerifier
{
    private HashAlgorithm hashAlgorithm;
    private string hashAlgorithmName;
    // Placeholder: RSA public key CSP blob used to verify licence signatures.
    private byte[] publicKeyBlob = new byte[0];

    /// <summary>
    /// Only the exact, case-sensitive names SHA1 and SHA256 are accepted; anything else throws, so
    /// every instance has a hash algorithm set.
    /// </summary>
    public SignedLicenseVerifier(string hashAlgorithmName)
    {
        if (hashAlgorithmName == "SHA1")
        {
            this.hashAlgorithmName = hashAlgorithmName;
            this.hashAlgorithm = new SHA1CryptoServiceProvider();
            return;
        }
        if (hashAlgorithmName == "SHA256")
        {
            this.hashAlgorithmName = hashAlgorithmName;
            this.hashAlgorithm = new SHA256CryptoServiceProvider();
            return;
        }
        throw new Exception(string.Format("No implementation available for {0}", hashAlgorithmName));
    }

    public bool VerifyLicenseSignature(string encodedLicense, string serialNumber)
    {
        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver, LoadXml doesn't fetch external DTDs or entities.
        xmlDocument.XmlResolver = null;
        string s = encodedLicense;
        try
        {
            // Null or empty input and text that isn't well-formed XML both give false rather than
            // an exception.
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }
            xmlDocument.LoadXml(s);
        }
        catch (Exception)
        {
            return false;
        }
        // Only direct children of the root are searched, so a serialnumber nested deeper isn't
        // found.
        XmlElement serialElement = xmlDocument.DocumentElement.SelectSingleNode("serialnumber") as XmlElement;
        if (serialElement == null)
        {
            return false;
        }
        // Comparison ignores case, so ABC-1 matches abc-1.
        if (string.Compare(serialNumber, serialElement.InnerText, true) != 0)
        {
            return false;
        }
        XmlElement signatureElement = xmlDocument.DocumentElement.SelectSingleNode("signature") as XmlElement;
        if (signatureElement == null)
        {
            return false;
        }
        // Text that isn't valid base64 throws FormatException here; it isn't caught.
        byte[] signature = Convert.FromBase64String(signatureElement.InnerText);
        // The signature is checked against the document without its own signature element, so that
        // element must be removed before serialising.
        xmlDocument.DocumentElement.RemoveChild(signatureElement);
        using (MemoryStream memoryStream = new MemoryStream())
        {
            // These settings fix the bytes that are hashed: UTF-8, no declaration, no indentation,
            // newlines written as CRLF; changing any of them changes the hash and every existing
            // signature fails.
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.ConformanceLevel = ConformanceLevel.Document;
            xmlWriterSettings.CheckCharacters = false;
            xmlWriterSettings.OmitXmlDeclaration = true;
            xmlWriterSettings.Encoding = Encoding.UTF8;
            xmlWriterSettings.Indent = false;
            xmlWriterSettings.NewLineOnAttributes = false;
            xmlWriterSettings.NewLineHandling = NewLineHandling.Replace;
            xmlWriterSettings.NewLineChars = "\r\n";
            using (XmlWriter xmlWriter = XmlWriter.Create(memoryStream, xmlWriterSettings))
            {
                xmlDocument.WriteTo(xmlWriter);
            }
            // GetBuffer can be longer than the data written, so the stream's Length limits what is
            // hashed.
            return this.VerifyHash(signature, memoryStream.GetBuffer(), (int)memoryStream.Length);
        }
    }

    /// <summary>
    /// Hashes the first length bytes, imports the public key from the CSP blob, and verifies the
    /// signature over that hash using the OID mapped from the algorithm name.
    /// </summary>
    private bool VerifyHash(byte[] signature, byte[] data, int length)
    {
        bool result = false;
        byte[] rgbHash = this.hashAlgorithm.ComputeHash(data, 0, length);
        using (RSACryptoServiceProvider rsacryptoServiceProvider = new RSACryptoServiceProvider())
        {
            rsacryptoServiceProvider.ImportCspBlob(this.publicKeyBlob);
            result = rsacryptoServiceProvider.VerifyHash(rgbHash, CryptoConfig.MapNameToOID(this.hashAlgorithmName), signature);
        }
        return result;
    }
}
