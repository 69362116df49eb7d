/*
 * Signature checking and wildcard name matching for the update-file readers.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace Zennotia.MyLocator
{
    internal static class Signature
    {
        /// <summary>Whether signature is the certificate's RSA-SHA256 PKCS#1 signature of data.</summary>
        public static bool IsValid(X509Certificate2 certificate, byte[] data, byte[] signature)
        {
            // Any null input gives false instead of an exception, so a file without a .sig never
            // verifies.
            if (certificate == null || data == null || signature == null) return false;
            using (RSA rsa = certificate.GetRSAPublicKey())
                return rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }

        /// <summary>Whether name matches every wildcard pattern ('*' and '?'), ignoring case.</summary>
        public static bool MatchesAll(string name, string[] patterns)
        {
            // An empty pattern list matches every name.
            foreach (string pattern in patterns)
            {
                // E.g. "fw_*.bin" escapes to "fw_\*\.bin" and becomes "^fw_.*\.bin$"; '?' likewise
                // becomes '.', and the anchors force a whole-name match.
                string regex = "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
                if (!Regex.IsMatch(name, regex, RegexOptions.IgnoreCase)) return false;
            }
            return true;
        }
    }
}
