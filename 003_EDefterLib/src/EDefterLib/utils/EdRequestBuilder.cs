/*
 * Adds a WS-Security header to an outgoing SOAP request and signs the XmlDocument in place. It
 * first loads the signing record from the repository, preferring the remote client's computer, and
 * decrypts its stored password. It then starts an external console executable to read the token
 * device, passing the serialized settings as a base64 argument and reading back a single base64
 * line. If CheckDeviceInfo accepts that result, it appends a Security element with a
 * BinarySecurityToken and a Timestamp and gives the Body a wsu:Id. WebRequestSigner is created
 * only after all of this, and it receives the token id.
 */
using System;
using System.Linq;
using System.Xml;
using EFaturaContracts;
using EFaturaContracts.Result;
using EDefterLib.Entity;
using EDefterLib.db;
using EDefterLib.utils.xmlSigner;
using EDefterLib.Exceptions;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.IdentityModel.Tokens;

namespace EDefterLib.utils
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class EdRequestBuilder
    {
        /// <summary>
        /// The document is changed in place. The method returns with no change when no element
        /// whose name is exactly Action exists. Otherwise the Security element is added to the
        /// parent of the first such element.
        /// </summary>
        public static void BuildAndSignRequest(XmlDocument soapDocument)
        {
            var envelopeNodes = soapDocument.GetElementsByTagName("Action");
            XmlNode parentNode = null;
            if (envelopeNodes.Count > 0)
            {
                parentNode = envelopeNodes[0].ParentNode;
            }

            if (parentNode == null)
                return;

            // A missing record raises NException before anything else is done.
            var tblEImzaReg = GetSignatureSettings();

            if (tblEImzaReg == null)
            {
                throw new NException("E-İmza ayarları bulunamadı. Lütfen sertifika tanımı yapınız");
            }

            var nSignatureSettings = new NSignatureSettings
            {
                CertificateHandle = tblEImzaReg.CERTIFICATE_HANDLE.Value,
                LibraryPath = tblEImzaReg.SEAL_LIBRARY,
                Password = NCipherUtility.Decrypt<System.Security.Cryptography.AesManaged>(tblEImzaReg.SEAL_PASSWORD),
                PrivateKeyHandle = tblEImzaReg.PRIVATEKEY_HANDLE.Value,
                PublicKeyHandle = tblEImzaReg.PUBLICKEY_HANDLE.Value,
                SlotId = tblEImzaReg.SLOTID.Value
            };
            // Every check up to this point throws before the document is modified, so a failure
            // leaves the request untouched.
            var deviceInfoResult = GetDeviceInfoByConsole(nSignatureSettings);

            CheckDeviceInfo(deviceInfoResult);

            // Only the first slot is used; CheckDeviceInfo has already confirmed that it has
            // certificates, private keys and public keys.
            var mySlot = deviceInfoResult.DeviceInfo.Slots.First();
            //Create Security element
            // <wsse:Security
            //  xmlns:wsse="http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd"
            //  xmlns:wsu="http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd"
            //  SOAP-ENV:mustUnderstand="1">
            var securityElement = soapDocument.CreateElement("wsse", "Security", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
            securityElement.SetAttribute("xmlns:wsu", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
            var mustUnderstand = soapDocument.CreateAttribute("s", "mustUnderstand", "http://schemas.xmlsoap.org/soap/envelope");
            if (mustUnderstand == null)
                mustUnderstand = soapDocument.CreateAttribute("s", "mustUnderstand", "http://www.w3.org/2003/05/soap-envelope");
            mustUnderstand.Value = "1";
            securityElement.Attributes.Append(mustUnderstand);

            // Append Security to the parent of the Action element
            parentNode.AppendChild(securityElement);

            //Create BinarySecurityToken element
            //<wsse:BinarySecurityToken
            //  wsu:Id="someId"
            //  ValueType="http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3"
            //  EncodingType="http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary">
            //</wsse:BinarySecurityToken>

            var certificateData = mySlot.SignerCertificates.First().SignerCertificate;
            // The token's Id becomes the BinarySecurityToken's wsu:Id and is also passed to
            // WebRequestSigner.
            var certificateSecurityToken = new X509SecurityToken(certificateData);
            var certificateTokenId = certificateSecurityToken.Id;

            DateTime createdTime = DateTime.UtcNow;
            // Created is one minute before now and Expires is 15 minutes after Created. For
            // example, if now is 10:00:00 UTC, Created is 09:59:00 and Expires is 10:14:00.
            DateTime expiredTime = createdTime.AddMinutes(-1);
            TimeSpan expiresTimeSpan = new TimeSpan(0, 0, 15, 0);
            DateTime expiresTime = expiredTime + expiresTimeSpan;

            var binarySecurityToken = soapDocument.CreateElement("wsse", "BinarySecurityToken", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
            var idAttribute = soapDocument.CreateAttribute("wsu", "Id", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
            idAttribute.Value = certificateSecurityToken.Id;
            binarySecurityToken.Attributes.Append(idAttribute);
            var valueTypeAttribute = soapDocument.CreateAttribute("ValueType");
            valueTypeAttribute.Value = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3";
            binarySecurityToken.Attributes.Append(valueTypeAttribute);
            var encodingTypeAttribute = soapDocument.CreateAttribute("EncodingType");
            encodingTypeAttribute.Value = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary";
            binarySecurityToken.Attributes.Append(encodingTypeAttribute);

            // The certificate's raw bytes are written as base64 text, matching the Base64Binary
            // EncodingType set above.
            var certificateRawData = certificateSecurityToken.Certificate.GetRawCertData();
            binarySecurityToken.InnerText = Convert.ToBase64String(certificateRawData, 0, certificateRawData.Length);



            // <wsse:Security>
            //      <wsse:BinarySecurityToken...>
            // </wsse:Security>
            securityElement.AppendChild(binarySecurityToken);

            //Create Timestamp element
            //<wsu:Timestamp wsu:Id="Timestamp_Id">
            var timeStampElement = soapDocument.CreateElement("wsu", "Timestamp", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
            var timeStampIdAttribute = soapDocument.CreateAttribute("wsu", "Id", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
            timeStampIdAttribute.Value = "Timestamp_Id";
            timeStampElement.Attributes.Append(timeStampIdAttribute);

            //<wsu:Created>2014-09-12T13:46:53.150Z</wsu:Created>
            var createdElement = soapDocument.CreateElement("wsu", "Created", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
            // Both values come from UtcNow, so the literal Z suffix is correct; the format writes
            // seven fractional-second digits.
            createdElement.InnerText = expiredTime.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffff'Z'");
            //<wsu:Expires>2014-09-12T13:51:53.150Z</wsu:Expires>
            var expiresElement = soapDocument.CreateElement("wsu", "Expires", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
            expiresElement.InnerText = expiresTime.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffff'Z'");
            //</wsu:Timestamp>

            timeStampElement.AppendChild(createdElement);
            timeStampElement.AppendChild(expiresElement);

            // <wsse:Security>
            //      <wsse:BinarySecurityToken...>
            //      <wsu:Timestamp>
            // </wsse:Security>
            securityElement.AppendChild(timeStampElement);

            //Set body element wsu:Id="Body_Id"
            // <SOAP-ENV:Body wsu:Id="Body_Id">
            var soapBodyNode = (XmlNode)soapDocument.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0];
            if (soapBodyNode == null)
                soapBodyNode = (XmlNode)soapDocument.GetElementsByTagName("Body", "http://www.w3.org/2003/05/soap-envelope")[0];
            ((XmlElement)soapBodyNode).RemoveAllAttributes();
            var bodyIdAttribute = soapDocument.CreateAttribute("wsu", "Id", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
            bodyIdAttribute.Value = "Body_Id";
            soapBodyNode.Attributes.Append(bodyIdAttribute);

            // Signing comes last, after the header, the Timestamp_Id, the Body_Id and the token id
            // are all in the document.
            var webRequestSigner = new WebRequestSigner(soapDocument, nSignatureSettings, deviceInfoResult, certificateTokenId);
            webRequestSigner.SignDocument();
        }

        /// <summary>
        /// Checks run in a fixed order, and each failure raises NException with its own message.
        /// The exception is an empty Slots list: First() throws InvalidOperationException before
        /// the null check is reached.
        /// </summary>
        private static void CheckDeviceInfo(GetDeviceInfoResult deviceInfoResult)
        {
            if (deviceInfoResult.ResultCode == ResultCodes.Error)
                throw new NException(deviceInfoResult.ResultMessage);
            if (deviceInfoResult.DeviceInfo == null)
                throw new NException("Device info could not be get");
            if (deviceInfoResult.DeviceInfo.Slots == null)
                throw new NException("Device info could not be get");
            var myslot = deviceInfoResult.DeviceInfo.Slots.First();
            if (myslot == null)
                throw new NException("Slot info could not be get");
            if (myslot.SignerCertificates.Count == 0)
                throw new NException("Certificate info could not be get");
            if (myslot.SignerPrivateKeys.Count == 0)
                throw new NException("Private key info could not be get");
            if (myslot.SignerPublicKeys.Count == 0)
                throw new NException("Public key info could not be get");
        }

        /// <summary>
        /// The console executable must sit in the same directory as this assembly. ReadToEnd blocks
        /// until the process closes its standard output. The output is split on CR and LF with
        /// empty entries dropped, and it must come to exactly one line; that line is base64 that is
        /// deserialized into GetDeviceInfoResult. Empty output, or output of more than one line,
        /// raises NException.
        /// </summary>
        private static GetDeviceInfoResult GetDeviceInfoByConsole(NSignatureSettings nSignatureSettings)
        {
            var b64Param = Convert.ToBase64String(Helpers.ObjectToByteArray(nSignatureSettings));

            string binDir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            var processFileName = Path.Combine(binDir, "EFaturaConsole.exe");


            Process p = Process.Start(new ProcessStartInfo(processFileName,
                    $"getdeviceinfo {b64Param}")
            {
                ErrorDialog = false,
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                CreateNoWindow = true,
            });
            string consoleResult;
            using (p)
            {
                consoleResult = p.StandardOutput.ReadToEnd();
                p.Close();
            }

            if (string.IsNullOrEmpty(consoleResult))
                throw new NException("Could not get certificate");
            var resultArray = consoleResult.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (resultArray.Length != 1)
                throw new NException("Exception on get certificate");
            var objBytes = Convert.FromBase64String(resultArray[0]);
            var resultObj = Helpers.ByteArrayToObject(objBytes, typeof(GetDeviceInfoResult)) as GetDeviceInfoResult;
            return resultObj;
        }

        /// <summary>
        /// When running in a remote session whose client computer name differs from this machine's
        /// name (ignoring case), the record for that client is tried first. If there is no such
        /// record, or the session is not remote, the record looked up with a null computer name is
        /// used. For example, a client PC connected to a server tries its own record first and then
        /// the general one.
        /// </summary>
        private static TBLEIMZAREG GetSignatureSettings()
        {
            EDefterRepository _repo = new EDefterRepository();
            TBLEIMZAREG reg = null;
            if (Helpers.IsRemoteSession())
            {
                var computerName = Helpers.GetComputerName();
                if (!computerName.Equals(Environment.MachineName, StringComparison.InvariantCultureIgnoreCase))
                    reg = _repo.GetEImzaReg(ConnectionParams.IsletmeKodu, null, computerName);
            }
            if (reg != null)
                return reg;
            reg = _repo.GetEImzaReg(ConnectionParams.IsletmeKodu, null, null);
            return reg;
        }
    }
}
