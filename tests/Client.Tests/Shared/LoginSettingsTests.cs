/*
 * Round-trips a saved login through the user's XML file and checks the 3DES password handling. One
 * test saves a login and the remember flag, then reads both back through new XMLProcess instances
 * on the same file. The other shows that a cipher text will not decrypt under a different key.
 */
using System.IO;
using SolteVan.Ctrl;
using TelsaFen.Common;
using Xunit;

namespace Client.Tests.Shared
{
    /// <summary>
    /// What the login screens keep in the user's XML file: the saved login (server address, port,
    /// the remembered password in 3DES) and whether to remember it.
    /// </summary>
    public class LoginSettingsTests
    {
        [Fact]
        public void SavedLoginIsReadBackWithItsRememberedPassword()
        {
            // A random folder name gives each run its own file.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "users.xml");
            Encrypt3DES encrypt = new Encrypt3DES("key");
            XMLProcess xml = new XMLProcess(file);
            // The password is encrypted before it is saved, so the file holds only cipher text.
            LoginUserInfo user = new LoginUserInfo { IpAddress = "127.0.0.1", Port = "8080", UserName = "admin", Password = encrypt.Encrypt("secret") };
            xml.Save(user, new RememberLogin { IsRemember = 1 });

            // A new XMLProcess reads from the file rather than from the instance that saved it.
            LoginUserInfo saved = new XMLProcess(file).Read<LoginUserInfo>()[0];
            Assert.Equal("127.0.0.1", saved.IpAddress);
            Assert.Equal("8080", saved.Port);
            Assert.NotEqual("secret", saved.Password);
            Assert.Equal("secret", encrypt.Decrypt(saved.Password));
            Assert.Equal(1, new XMLProcess(file).Read<RememberLogin>()[0].IsRemember);
        }

        [Fact]
        public void PasswordSavedWithOneKeyDoesNotDecryptWithAnother()
        {
            string cipher = new Encrypt3DES("key").Encrypt("secret");
            // ThrowsAny also accepts exceptions derived from CryptographicException.
            Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => new Encrypt3DES("other").Decrypt(cipher));
        }
    }
}
