/*
 * Checks that salted string encryption hides the phrase, survives a round trip through an XML
 * settings file, and does not give the phrase back under another salt; also checks that the
 * unsalted EncryptString and DecryptString calls round-trip.
 */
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
        public void PasswordDecryptsOnlyWithItsOwnSaltAndSurvivesAnXmlFile()
        {
            string file = Path.GetTempFileName();
            try
            {
                // Callers pass the UTF-8 bytes of the Base64 salt text, as the settings files hold it.
                string saltText = Convert.ToBase64String(StringCryptography.GenerateSalt());
                byte[] otherSalt = Encoding.UTF8.GetBytes(Convert.ToBase64String(StringCryptography.GenerateSalt()));
                string encrypted = StringCryptography.EncryptStringWithSalt(StringCryptography.ToSecureString("<s3cret pass&wörd>"), Encoding.UTF8.GetBytes(saltText));
                Assert.NotEqual("<s3cret pass&wörd>", encrypted);
                // The phrase contains "pass", so finding no "pass" in the output shows that the
                // phrase is not carried through in readable form.
                Assert.DoesNotContain("pass", encrypted);

                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<Accounts><Password/><Salt/></Accounts>");
                doc.SelectSingleNode("/Accounts/Password").InnerText = encrypted;
                doc.SelectSingleNode("/Accounts/Salt").InnerText = saltText;
                doc.Save(file);
                // DecryptedPassword has to read the Password and Salt elements under /Accounts and
                // use the salt text as the same UTF-8 bytes used for encryption; the phrase's
                // XML-special characters must also survive the save.
                Assert.Equal("<s3cret pass&wörd>", SettingsFiles.DecryptedPassword(file, ""));

                string withOther;
                // A wrong salt may throw or may decrypt to other text; mapping the exception to
                // null sends both outcomes to the same assertion.
                try { withOther = StringCryptography.DecryptStringWithSalt(encrypted, otherSalt).ToInsecureString(); }
                catch (CryptographicException) { withOther = null; }
                Assert.NotEqual("<s3cret pass&wörd>", withOther);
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
