/*
 * Checks service login credentials against the single account stored in a shared settings XML
 * file, which is reloaded and its password decrypted on every call.
 */
using System;
using System.Text;
using System.IdentityModel.Selectors;
using System.ServiceModel;
using System.Xml;
using Dalvevio.Cryptography;

namespace SensorCommunication.Services {
    public class UserValidator : UserNamePasswordValidator{

        /// <summary>
        /// Machine-wide application data folder, so every user of the machine resolves the same
        /// settings path.
        /// </summary>
        private static string datapath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Dalvevio\\FenveRia_NET";
        private static string filename = datapath + "\\SensorServiceSettings.xml";
        

        /// <summary>
        /// Returning normally accepts the login; a null name or password throws
        /// ArgumentNullException and any mismatch throws FaultException.
        /// </summary>
        public override void Validate(string userName, string password) {
            if (null == userName || null == password) {
                throw new ArgumentNullException();
            }
            XmlDocument accounts = new XmlDocument();
            accounts.Load(filename);
            string username = accounts.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/Accounts/Username").InnerText;
            byte[] salt = Encoding.UTF8.GetBytes(accounts.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/Accounts/Salt").InnerText);
            // The salt text from the file is UTF-8 encoded and used to decrypt the stored password
            // before the exact comparison below.
            string userpassword = StringCryptography.ToInsecureString(StringCryptography.DecryptStringWithSalt(accounts.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/Accounts/Password").InnerText, salt));
            if (!(userName == username && password == userpassword)) {
                throw new FaultException("Incorrect Username or Password.");
            }
        }
    }

    
}
