using System;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text;
using RalteZa;
using Xunit;
using ZaldaNex;

namespace Tests
{
    // The rules the custom actions rest on: the message encryption and its helpers, DPAPI and the DACL order.
    public class RuleTests
    {
        [Fact]
        public void DpapiProtectedTextComesBack()
        {
            byte[] cipher = ForestSafeDPAPI.Protect("agent secret", DataProtectionScope.CurrentUser);
            byte[] plain = ForestSafeDPAPI.Unprotect(Convert.ToBase64String(cipher), DataProtectionScope.CurrentUser);
            Assert.Equal("agent secret", Encoding.Unicode.GetString(plain));
        }

        [Fact]
        public void EncryptedTextDecryptsAndIsSaltedEachTime()
        {
            string first = ObriLinDes3Strings.Encrypt("PreReqSSH|PreReqKeyExists");
            Assert.StartsWith("RklQUw", first);
            Assert.NotEqual(first, ObriLinDes3Strings.Encrypt("PreReqSSH|PreReqKeyExists"));
            Assert.Equal("PreReqSSH|PreReqKeyExists", ObriLinDes3Strings.Decrypt(first));
            Assert.Equal("", ObriLinDes3Strings.Encrypt(""));
            Assert.Equal("", ObriLinDes3Strings.Decrypt(null));
        }

        [Fact]
        public void DecryptReadsTheOlderFormWithoutPrefix()
        {
            string current = ObriLinDes3Strings.Encrypt("AgentUninstall");
            Assert.Equal("AgentUninstall", ObriLinDes3Strings.Decrypt(current.Substring(6)));
        }

        [Fact]
        public void HashOtpAndLicenceKeyFollowTheirRules()
        {
            Assert.StartsWith("ddaf35a193617aba", ObriLinDes3Strings.GetSHA512HashString("abc"));
            Assert.Equal(128, ObriLinDes3Strings.GetSHA512HashString("abc").Length);

            string[] allowed = ObriLinDes3Strings.GetAlphaNumericStringArray();
            Assert.Equal(62, allowed.Length);
            string otp = ObriLinDes3Strings.GenerateRandomOTP(12, allowed);
            Assert.Equal(12, otp.Length);
            Assert.All(otp, c => Assert.Contains(c.ToString(), allowed));

            Assert.Equal("ABCD-EFGH-IJKL-MNOP-QRST-UVWX-YZ12",
                ObriLinDes3Strings.FormatLicenseKey("abcdefghijklmnopqrstuvwxyz123456"));
            Assert.Throws<ArgumentOutOfRangeException>(() => ObriLinDes3Strings.FormatLicenseKey("short"));
        }

        [Fact]
        public void SecureStringKeepsTheText()
        {
            Assert.Equal("p@ss", ObriLinDes3Strings.ConvertToUnsecureString(ObriLinDes3Strings.ConvertToSecureString("p@ss")));
            Assert.Equal("", ObriLinDes3Strings.ConvertToUnsecureString(null));
        }

        [Fact]
        public void CanonicalizeDaclPutsDenyBeforeAllowAndInheritedLast()
        {
            FileSecurity security = new FileSecurity();
            security.SetSecurityDescriptorSddlForm("D:(A;ID;FA;;;SY)(A;;FA;;;BA)(D;;FA;;;WD)");
            Assert.False(security.AreAccessRulesCanonical);

            ServiceEnvironment.CanonicalizeDacl(security);

            Assert.True(security.AreAccessRulesCanonical);
            Assert.Equal("D:(D;;FA;;;WD)(A;;FA;;;BA)(A;ID;FA;;;SY)", security.GetSecurityDescriptorSddlForm(AccessControlSections.Access));
            Assert.Throws<ArgumentNullException>(() => ServiceEnvironment.CanonicalizeDacl(null));
        }
    }
}
