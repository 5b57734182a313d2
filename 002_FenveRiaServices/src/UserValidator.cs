using System;
using System.IdentityModel.Selectors;
using System.Linq;
using System.Text;
using System.Xml;
using Dalvevio.Cryptography;

namespace FenveRia.Services
{
    /// <summary>
    /// Simple Username and Password validator for server client sessions. The values are loaded up
    /// from the server configuration file.
    /// </summary>
    public class UserValidator : UserNamePasswordValidator
    {
        static string datapath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" +
                          "Dalvevio\\FenveRia_NET";

        static string filename = datapath + "\\DatabaseServiceSettings.xml";

        /// <summary>
        /// WCF calls this for each username/password authentication. The file is read every time,
        /// so account changes made by SetUserNamesAndPasswords take effect without a restart.
        /// </summary>
        public override void Validate(string userName, string password)
        {
            if (null == userName || null == password)
            {
                // Rejects null before any file access.
                throw new ArgumentNullException();
            }

            XmlDocument adoc = new XmlDocument();
            adoc.Load(filename);

            // Load and decrypt the Service account username and password, from the configuration file, that the connecting
            // services should use to connect to the database service. 
            string serviceUserName = adoc.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/Accounts/Username").InnerText;
            // The salt must be the same UTF-8 bytes used for encryption in FenveRiaServiceManager.
            byte[] salt = ASCIIEncoding.UTF8.GetBytes(adoc.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/Accounts/Salt").InnerText);                                                              // Decrypt the password with salt.
            string servicePassword = StringCryptography.ToInsecureString(StringCryptography.DecryptStringWithSalt(adoc.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/Accounts/Password").InnerText, salt));

            // Ordinal, case-sensitive comparison of both values.
            if ((userName != serviceUserName) || (password != servicePassword))
            {
                // Throw and informational message back to the client                
                throw new System.ServiceModel.FaultException("Incorrect Username or Password");
            }
        }
    }
}
