using System.IO;
using Xunit;

namespace TellaDor.Tests
{
    // The configuration files are shipped encrypted; the start reads them back through Encryption.
    public class EncryptionTests
    {
        [Fact]
        public void EncryptedFileReadsBackAsThePlainText()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var plain = Path.Combine(folder, "Application.xml");
            var encrypted = Path.Combine(folder, "Application.enc");
            File.WriteAllText(plain, "<Configuration>\n<param key=\"a\" value=\"1\"/>\n</Configuration>");

            Assert.True(Encryption.CreateEncryptedFile(plain, encrypted));

            Assert.NotEqual(File.ReadAllBytes(plain), File.ReadAllBytes(encrypted));
            Assert.Equal(File.ReadAllText(plain), Encryption.ReadEncryptedFile_ToString(encrypted));
            Assert.Equal(3, Encryption.ReadEncryptedFile(encrypted).Length);
        }
    }
}
