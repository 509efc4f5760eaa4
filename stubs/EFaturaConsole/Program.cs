// Stand-in for the maker's EFaturaConsole.exe, the helper EDefterLib starts from its own folder:
//   EFaturaConsole.exe renderxslt <xml> <xslt> <html out>   (EDefterForm.RunConsoleRender, "XML Göster")
//     transforms the ledger with the stylesheet into the HTML file and prints "1", or one line with the error.
//   EFaturaConsole.exe getdeviceinfo <base64 NSignatureSettings>   (DefterService.GetDeviceInfo,
//     EdRequestBuilder.GetDeviceInfoByConsole)
//     the signing device is not rebuilt: one slot holding the certificate of the test PFX that NXmlSign signs with
//     (edeftertestsign.pfx) and the key handles of the settings, printed as base64 of a serialized
//     GetDeviceInfoResult; an error result when that file can't be read.
using System;
using System.Xml.Xsl;
using EFaturaContracts;
using EFaturaContracts.Result;

namespace EFaturaConsole
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 4 && args[0] == "renderxslt")
            {
                Console.WriteLine(RenderXslt(args[1], args[2], args[3]));
                return 0;
            }
            if (args.Length == 2 && args[0] == "getdeviceinfo")
            {
                Console.WriteLine(Convert.ToBase64String(Helpers.ObjectToByteArray(GetDeviceInfo(args[1]))));
                return 0;
            }
            Console.Error.WriteLine("usage: EFaturaConsole renderxslt <xml> <xslt> <out> | getdeviceinfo <settings>");
            return 2;
        }

        private static string RenderXslt(string xmlPath, string xsltPath, string outPath)
        {
            try
            {
                var transform = new XslCompiledTransform();
                transform.Load(xsltPath);
                transform.Transform(xmlPath, outPath);
                return "1";
            }
            catch (Exception e)
            {
                return e.Message.Replace('\r', ' ').Replace('\n', ' ');
            }
        }

        private static GetDeviceInfoResult GetDeviceInfo(string settings)
        {
            try
            {
                var signatureSettings = (NSignatureSettings)Helpers.ByteArrayToObject(Convert.FromBase64String(settings));
                var slot = new SlotInfo();
                slot.SignerCertificates.Add(new SignerCertificateInfo { SignerCertificate = NXmlSign.LoadPfx() });
                slot.SignerPrivateKeys.Add(signatureSettings.PrivateKeyHandle);
                slot.SignerPublicKeys.Add(signatureSettings.PublicKeyHandle);
                var deviceInfo = new DeviceInfo();
                deviceInfo.Slots.Add(slot);
                return new GetDeviceInfoResult { ResultCode = ResultCodes.Success, DeviceInfo = deviceInfo };
            }
            catch (Exception e)
            {
                return new GetDeviceInfoResult { ResultCode = ResultCodes.Error, ResultMessage = e.Message };
            }
        }
    }
}
