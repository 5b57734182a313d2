using System;
using System.Text;
using System.ServiceModel;
using System.IdentityModel.Selectors;
using System.Xml;
using Dalvevio.Cryptography;
using System.Security;

namespace FenveRia.Services
{
    /// <summary>
    /// Checks WCF user-name credentials against the single account stored in a machine-wide XML
    /// settings file.
    /// </summary>
    public class ConfigurationUserValidator : UserNamePasswordValidator
    {
        /// <summary>
        /// This folder is under the all-users application data directory, so every account on the
        /// machine reads the same settings.
        /// </summary>
        private static string datapath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                                          "\\Dalvevio\\FenveRia_NET";
        private static string filename = datapath + "\\ConfigurationServiceSettings.xml";

        public override void Validate(string userName, string password)
        {
            if (null == userName || null == password)
            {
                throw new ArgumentNullException();
            }

            XmlDocument XMLDocument = new XmlDocument();
            XMLDocument.XmlResolver = null;
            // The file is reloaded on every call, so edits take effect at the next validation, and
            // a missing file makes Load throw.
            XMLDocument.Load(filename);

            string username = XMLDocument.DocumentElement.SelectSingleNode(
                "/ConfigurationServiceSetup/Accounts/Username").InnerText;
            // The salt is the UTF-8 bytes of the element's text.
            Byte[] salt = Encoding.UTF8.GetBytes(
                XMLDocument.DocumentElement.SelectSingleNode(
                "/ConfigurationServiceSetup/Accounts/Salt").InnerText);
            string pass = XMLDocument.DocumentElement.SelectSingleNode(
                "/ConfigurationServiceSetup/Accounts/Password").InnerText;

            // The stored password is encrypted and is decrypted with that salt before comparing.
            string decryptedpassword = StringCryptography.DecryptStringWithSalt(pass, salt).ToInsecureString();
                                    
            // Both checks are ordinal and case-sensitive, and either mismatch raises the same
            // fault, so the client cannot tell which part was wrong.
            if (userName != username || password != decryptedpassword)
            {
                // This throws an informative fault to the client.
                throw new FaultException("Incorrect Username or Password");
            }
        }
    }
}
