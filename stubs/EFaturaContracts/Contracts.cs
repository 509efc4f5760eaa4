// Stand-in for the maker's EFaturaContracts assembly: the settings, results and helpers EDefterLib passes to and
// reads from its signing consoles (EDefterConsole.exe, EFaturaConsole.exe), only the members EDefterLib calls.
// NCipherUtility.Decrypt: the ERP stores these values with its own scheme; no working decoder for it is written
// here. Decrypt hands the stored value through unchanged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace EFaturaContracts
{
    public enum ResultCodes
    {
        Success = 0,
        Error = 1
    }

    [Serializable]
    public class NSignatureSettings
    {
        public int CertificateHandle { get; set; }
        public string LibraryPath { get; set; }
        public string Password { get; set; }
        public int PrivateKeyHandle { get; set; }
        public int PublicKeyHandle { get; set; }
        public int SlotId { get; set; }
        public string TimeStampServer { get; set; }
        public int TimeStampServerCustomerNo { get; set; }
        public string TimeStampServerPassword { get; set; }
    }

    public static class NCipherUtility
    {
        public static string Decrypt<T>(string value) where T : SymmetricAlgorithm, new() => value;
    }

    public static class Helpers
    {
        public static byte[] ObjectToByteArray(object obj)
        {
            using (var ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        public static object ByteArrayToObject(byte[] bytes)
        {
            using (var ms = new MemoryStream(bytes))
                return new BinaryFormatter().Deserialize(ms);
        }

        public static object ByteArrayToObject(byte[] bytes, Type type)
        {
            var obj = ByteArrayToObject(bytes);
            return type.IsInstanceOfType(obj) ? obj : null;
        }

        /// <summary>True inside a remote desktop session, where Windows sets CLIENTNAME to the client's name.</summary>
        public static bool IsRemoteSession() => !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CLIENTNAME"));

        /// <summary>The client computer's name in a remote session, else this machine's name.</summary>
        public static string GetComputerName() => IsRemoteSession() ? Environment.GetEnvironmentVariable("CLIENTNAME") : Environment.MachineName;
    }
}

namespace EFaturaContracts.Result
{
    [Serializable]
    public class SignatureValueResult
    {
        public ResultCodes ResultCode { get; set; }
        public string ResultMessage { get; set; }
        public string SignatureValue { get; set; }
    }

    [Serializable]
    public class SignerCertificateInfo
    {
        // Serialized as its DER bytes, since Mono can't serialize an X509Certificate.
        private byte[] _rawData;
        [NonSerialized] private X509Certificate2 _certificate;

        public X509Certificate2 SignerCertificate
        {
            get => _certificate ?? (_rawData == null ? null : _certificate = new X509Certificate2(_rawData));
            set { _certificate = value; _rawData = value?.RawData; }
        }
    }

    [Serializable]
    public class SlotInfo
    {
        public List<SignerCertificateInfo> SignerCertificates { get; set; } = new List<SignerCertificateInfo>();
        public List<int> SignerPrivateKeys { get; set; } = new List<int>();
        public List<int> SignerPublicKeys { get; set; } = new List<int>();
    }

    [Serializable]
    public class DeviceInfo
    {
        public List<SlotInfo> Slots { get; set; } = new List<SlotInfo>();
    }

    [Serializable]
    public class GetDeviceInfoResult
    {
        public ResultCodes ResultCode { get; set; }
        public string ResultMessage { get; set; }
        public DeviceInfo DeviceInfo { get; set; }
    }
}
