using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Dalvevio.Cryptography;
using Xunit;

namespace FenveRia.Tests
{
    public class CryptographyTests
    {
        [Fact]
        public void PasswordDecryptsOnlyWithItsOwnSalt()
        {
            // Callers pass the UTF-8 bytes of the Base64 salt text, as the settings files hold it.
            byte[] salt = Encoding.UTF8.GetBytes(Convert.ToBase64String(StringCryptography.GenerateSalt()));
            byte[] otherSalt = Encoding.UTF8.GetBytes(Convert.ToBase64String(StringCryptography.GenerateSalt()));
            string encrypted = StringCryptography.EncryptStringWithSalt(StringCryptography.ToSecureString("s3cret pässword"), salt);

            Assert.Equal("s3cret pässword", StringCryptography.ToInsecureString(StringCryptography.DecryptStringWithSalt(encrypted, salt)));
            string withOther;
            try { withOther = StringCryptography.DecryptStringWithSalt(encrypted, otherSalt).ToInsecureString(); }
            catch (CryptographicException) { withOther = null; }
            Assert.NotEqual("s3cret pässword", withOther);
        }

        [Fact]
        public void EncryptedPasswordIsNotPlainAndSurvivesXmlFile()
        {
            string file = Path.GetTempFileName();
            try
            {
                string saltText = Convert.ToBase64String(StringCryptography.GenerateSalt());
                string encrypted = StringCryptography.EncryptStringWithSalt(StringCryptography.ToSecureString("<pass&word>"), Encoding.UTF8.GetBytes(saltText));
                Assert.NotEqual("<pass&word>", encrypted);
                Assert.DoesNotContain("pass", encrypted);

                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<Accounts><Password/><Salt/></Accounts>");
                doc.SelectSingleNode("/Accounts/Password").InnerText = encrypted;
                doc.SelectSingleNode("/Accounts/Salt").InnerText = saltText;
                doc.Save(file);

                XmlDocument read = new XmlDocument();
                read.Load(file);
                byte[] salt = Encoding.UTF8.GetBytes(read.SelectSingleNode("/Accounts/Salt").InnerText);
                Assert.Equal("<pass&word>", StringCryptography.DecryptStringWithSalt(read.SelectSingleNode("/Accounts/Password").InnerText, salt).ToInsecureString());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void EncryptStringRoundTripsWithoutSalt()
        {
            string encrypted = "user password".ToSecureString().EncryptString();
            Assert.NotEqual("user password", encrypted);
            Assert.Equal("user password", encrypted.DecryptString().ToInsecureString());
        }
    }
}
