// Stand-in for the certificate client's COM library (sof_client_comLib), which reads the user's USB key.
// The inserted key is the PFX file that the environment variable SOF_KEY names; its password is the PIN.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace sof_client_comLib
{
    public interface ISofClient
    {
        string SOF_GetUserList();
        int SOF_GetLastError();
        bool SOF_Login(string container, string pin);
        int SOF_GetPinRetryCount(string container);
        string SOF_ExportUserCert(string container);
        string SOF_SignMessage(int flag, string container, string data);
    }

    public class SofClientClass : ISofClient
    {
        int lastError;
        int retryCount = 10;
        X509Certificate2 cert;

        static string KeyPath
        {
            get
            {
                return Environment.GetEnvironmentVariable("SOF_KEY");
            }
        }

        public string SOF_GetUserList()
        {
            string path = KeyPath;
            lastError = path == null ? 1 : 0;
            if (path == null || !File.Exists(path))
            {
                return "";
            }
            string name = Path.GetFileNameWithoutExtension(path);
            return name + "||" + name + "&&&";
        }

        public int SOF_GetLastError()
        {
            return lastError;
        }

        public bool SOF_Login(string container, string pin)
        {
            try
            {
                cert = new X509Certificate2(KeyPath, pin);
            }
            catch (CryptographicException)
            {
                retryCount--;
                return false;
            }
            retryCount = 10;
            return true;
        }

        public int SOF_GetPinRetryCount(string container)
        {
            return retryCount;
        }

        public string SOF_ExportUserCert(string container)
        {
            return cert == null ? "" : Convert.ToBase64String(cert.RawData);
        }

        public string SOF_SignMessage(int flag, string container, string data)
        {
            if (cert == null)
            {
                return "";
            }
            byte[] signature = cert.GetRSAPrivateKey().SignData(Encoding.UTF8.GetBytes(data), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return Convert.ToBase64String(signature);
        }
    }
}
