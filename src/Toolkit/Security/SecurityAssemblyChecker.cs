using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Torrimex.Toolkit.Security
{
    /// <summary>
    /// The unit's security-key check. A key is the maker's RSA signature (SHA-1, PKCS#1) over
    /// this machine's id; it verifies only with the maker's public key, the one the program's
    /// StrongNameIdentityPermission attributes carry. Keys are made by the maker alone.
    /// </summary>
    public static class SecurityAssemblyChecker
    {
        #region Private vars
        private const string SecurityDllName = "ns.dll";
        private const string SecurityDllPath = "d:\\ns.dll";
        private const string MakerPublicKey =
            "00240000048000009400000006020000002400005253413100040000010001006F1F6A263BACCEBA23AA9400DDE9354FE7779BF2CB7B79813971BCD9A66FB23692ACA9BC3786937DBF9FAC296E6C407C4EB3B71DFD8703A10311512639EF1A18B557EC1D8E2984EDA208E4C0D41B8D779552CB4795B0958EDECE2F0969A297CA6DCEA5D1A3DB09FB9CCB0D044BBDA1654CCFFDEBF8EF5A0E0DDB57885F4394C0";
        // The strong-name blob starts with a 12-byte header before the CAPI public key blob.
        private const int StrongNameHeaderLength = 12;
        #endregion

        /// <summary>
        /// This machine's id: the machine id of its system disk installation, else its name.
        /// </summary>
        public static string MachineHddSerialNumber
        {
            get
            {
                try
                {
                    return File.ReadAllText("/etc/machine-id").Trim();
                }
                catch (IOException)
                {
                    return Environment.MachineName;
                }
                catch (UnauthorizedAccessException)
                {
                    return Environment.MachineName;
                }
            }
        }

        /// <summary>
        /// True only when the file holds a key made for this machine.
        /// </summary>
        public static bool CheckSecurityAssembly(string securityDllPath)
        {
            if (!File.Exists(securityDllPath))
            {
                return false;
            }

            byte[] key = File.ReadAllBytes(securityDllPath);
            byte[] publicKey = new byte[MakerPublicKey.Length / 2 - StrongNameHeaderLength];
            for (int i = 0; i < publicKey.Length; i++)
            {
                publicKey[i] = Convert.ToByte(MakerPublicKey.Substring((i + StrongNameHeaderLength) * 2, 2), 16);
            }

            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportCspBlob(publicKey);
                try
                {
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(MachineHddSerialNumber), "SHA1", key);
                }
                catch (CryptographicException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Searches the root of every ready drive for a key made for this machine. With the
        /// override, a key found elsewhere is copied to the key path that startup checks.
        /// </summary>
        public static bool PerformFullSecurityChecking(bool securityDllPresentOverride)
        {
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                try
                {
                    string candidate = Path.Combine(drive.RootDirectory.FullName, SecurityDllName);
                    if (drive.IsReady && CheckSecurityAssembly(candidate))
                    {
                        if (securityDllPresentOverride && !CheckSecurityAssembly(SecurityDllPath))
                        {
                            File.Copy(candidate, SecurityDllPath, true);
                        }
                        return true;
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            return CheckSecurityAssembly(SecurityDllPath);
        }
    }
}
