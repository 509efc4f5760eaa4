// Stand-in for the maker's EDefterConsole.exe, the signing program EDefterForms writes to %TEMP% from its resources and
// EDefterLib starts (DefterService.SignEdefterXml) as
//   EDefterConsole.exe signdefter <xml path> <SignatureValue id> <base64 NSignatureSettings> <EDefterLib folder>
// It signs the ledger in place through the test signer EFaturaContracts.NXmlSign (the key of edeftertestsign.pfx, not a
// device) and prints one line: base64 of the serialized Dictionary {"SignatureValueResult", "Message"} the caller reads.
// Its EFaturaContracts.dll is loaded from the EDefterLib folder given as the last argument.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using EFaturaContracts;
using EFaturaContracts.Result;

namespace EDefterConsole
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 5 || args[0] != "signdefter")
            {
                Console.Error.WriteLine("usage: EDefterConsole signdefter <xml> <signatureValueId> <settings> <dllFolder>");
                return 2;
            }
            var dllFolder = args[4];
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                var path = Path.Combine(dllFolder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(path) ? Assembly.LoadFrom(path) : null;
            };
            Console.WriteLine(SignDefter(args[1], args[2], args[3]));
            return 0;
        }

        // Kept apart from Main so that EFaturaContracts is loaded only after the resolver is in place.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string SignDefter(string xmlPath, string signatureValueId, string settings)
        {
            var result = new SignatureValueResult();
            try
            {
                var signatureSettings = (NSignatureSettings)Helpers.ByteArrayToObject(Convert.FromBase64String(settings));
                result.SignatureValue = new NXmlSign(xmlPath, signatureValueId, signatureSettings, true).SignDocument();
                result.ResultCode = ResultCodes.Success;
            }
            catch (Exception e)
            {
                result.ResultCode = ResultCodes.Error;
                result.ResultMessage = e.Message;
            }
            var data = new Dictionary<string, object> { { "SignatureValueResult", result }, { "Message", result.ResultMessage ?? string.Empty } };
            return Convert.ToBase64String(Helpers.ObjectToByteArray(data));
        }
    }
}
