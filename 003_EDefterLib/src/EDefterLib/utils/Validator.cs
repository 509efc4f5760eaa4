/*
 * Checks XML ledger documents against Schematron rules and XSD schemas, and converts objects to
 * and from XML bytes. SchematronValidator picks an embedded XSLT for each ledger kind and loads
 * saxon9he-api.dll from a Temelset\TUIK folder found through the parent of the assembly's folder.
 * It runs the stylesheet through Saxon by reflection, nests the flat SVRL output, deserializes it
 * and turns each failed assertion into an Error result. It can also build such XSLTs from .sch
 * files by chaining three ISO stylesheets. SchemaValidator reads a document through a
 * schema-validating XmlReader over embedded XSD resources and collects warnings and errors in
 * Results.
 */
using EDefterLib.Enums;
using SchematronOutput;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Runtime.InteropServices;

namespace EDefterLib.utils
{

    /// <summary>
    /// Schematron validator class. Schematron validations implemented with SAXON libraries via reflection.
    /// </summary>
    [ComVisible(false)]
    public class SchematronValidator
    {
        /// <summary>
        /// Validates against the embedded edefter_kebir.xslt; fileName only becomes part of the
        /// source document's base URI under the temp folder, and a null fileName makes Path.Combine
        /// throw.
        /// </summary>
        public List<LedgerValidationResult> ValidateKebir(byte[] xmlBytes, string fileName)
        {
            return Validate(xmlBytes, "edefter_kebir.xslt", fileName);
        }

        public List<LedgerValidationResult> ValidateYevmiye(byte[] xmlBytes, string fileName)
        {
            return Validate(xmlBytes, "edefter_yevmiye.xslt", fileName);

        }

        public List<LedgerValidationResult> ValidateBerat(byte[] xmlBytes, string fileName)
        {
            // Chooses between the older and the current berat stylesheet by probing the document
            // itself.
            bool isOlder = false;
            using (MemoryStream ms = new MemoryStream(xmlBytes))
            {
                XmlDocument doc = new XmlDocument();
                // Malformed XML throws XmlException here, before the Saxon DLL is even checked.
                doc.Load(ms);
                XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                ns.AddNamespace("edefter", "http://www.edefter.gov.tr");
                ns.AddNamespace("gl-cor", "http://www.xbrl.org/int/gl/cor/2006-10-25");
                // A document counts as older only when neither identifierAuthorityCode nor
                // entryHeader appears anywhere in the gl-cor namespace; either one present selects
                // edefter_berat.xslt.
                isOlder = doc.SelectSingleNode("//gl-cor:identifierAuthorityCode", ns) == null && doc.SelectSingleNode("//gl-cor:entryHeader", ns) == null;
            }
            return isOlder ?
            Validate(xmlBytes, "edefter_berat_o.xslt", fileName) : Validate(xmlBytes, "edefter_berat.xslt", fileName);
        }

        public List<LedgerValidationResult> ValidateDefterRaporBerat(byte[] xmlBytes, string fileName)
        {
            // Parsing the bytes up front means malformed input fails with XmlException rather than
            // reaching the Saxon transform.
            using (MemoryStream ms = new MemoryStream(xmlBytes))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(ms);
                XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                ns.AddNamespace("edefter", "http://www.edefter.gov.tr");
                ns.AddNamespace("gl-cor", "http://www.xbrl.org/int/gl/cor/2006-10-25");
                bool isOlder = doc.SelectSingleNode("//gl-cor:identifierAuthorityCode", ns) == null && doc.SelectSingleNode("//gl-cor:entryHeader", ns) == null;
            }
            // The stylesheet is fixed for this ledger kind.
            return Validate(xmlBytes, "edefter_rapor.xslt", fileName);

        }

        public List<LedgerValidationResult> ValidateEnvanter(byte[] xmlBytes, string fileName)
        {
            return Validate(xmlBytes, "envanter_defter.xslt", fileName);

        }
        public List<LedgerValidationResult> ValidateEnvanterBerat(byte[] xmlBytes, string fileName)
        {
            // Parsing first makes malformed input throw XmlException before the Saxon transform
            // runs.
            using (MemoryStream ms = new MemoryStream(xmlBytes))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(ms);
                XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                // The prefix differs from the other berat methods but maps to the same namespace,
                // so the XPath probe behaves the same.
                ns.AddNamespace("envanter", "http://www.edefter.gov.tr");
                ns.AddNamespace("gl-cor", "http://www.xbrl.org/int/gl/cor/2006-10-25");
                bool isOlder = doc.SelectSingleNode("//gl-cor:identifierAuthorityCode", ns) == null && doc.SelectSingleNode("//gl-cor:entryHeader", ns) == null;
            }
            return Validate(xmlBytes, "envanter_berat.xslt", fileName);

        }
        /// <summary>
        /// Eg. accepts ledger - schematron couple
        /// </summary>
        /// <param name="xmlBytes"></param>
        /// <param name="xsltFileName"></param>
        /// <returns></returns>
        public List<LedgerValidationResult> Validate(byte[] xmlBytes, string xsltFileName, string fileName)
        {
            // The returned list is never null; an empty list means no failed assertion was found.
            var schematronValidatonResults = new List<LedgerValidationResult>();


            // When the Saxon DLL cannot be found, the caller gets a single Error result instead of
            // an exception.
            if (!CheckSaxonDlls())
            {
                schematronValidatonResults.Add(new LedgerValidationResult
                {
                    Result = ValidationResultEnum.Error,
                    Message = "Temelset altında TUIK klasörü bulunamadığı için kontrol işlemleri yapılamadı",
                    ValidatorType = ValidatorTypeEnum.Schematron
                });

                return schematronValidatonResults;
            }

            // CodeBase is a file URI, so LocalPath turns it into a plain directory path of the
            // running assembly.
            string rootFolder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            // The DLL is expected beside the parent of the assembly folder; for an assembly in
            // X:\App\bin the path is X:\App\Temelset\TUIK\saxon9he-api.dll, and a mapped drive
            // letter is then rewritten to its remote path.
            string saxonDllPath  = GetNetworkLocation(Path.Combine(Path.Combine(Directory.GetParent(rootFolder).ToString(),"Temelset", "TUIK"), "saxon9he-api.dll"));
            // Loading from a byte array keeps the file on disk from being held open, and every
            // call loads the bytes again into the current AppDomain.
            Assembly ReflectionAssembly = AppDomain.CurrentDomain.Load(File.ReadAllBytes(GetNetworkLocation(saxonDllPath)));
            using (var ms = new MemoryStream(xmlBytes))
            {
                //edefter schematron xslt validation here.
                using (Stream xslt = Assembly.GetExecutingAssembly().GetManifestResourceStream($"EDefterLib.schemaInfo.sch.{xsltFileName}"))
                {
                    // Returns a rewound MemoryStream holding the SVRL report, or null when any
                    // reflective Saxon lookup fails.
                    Stream edefterVal = TransformSchematronXsl(ms, xslt, ReflectionAssembly, fileName);

                    edefterVal.Position = 0;

                    XmlDocument results = new XmlDocument();
                    results.Load(edefterVal);

                    // The second child of the document is taken as the SVRL root element, the
                    // first being the XML declaration.
                    XmlNodeList xmlText = results.ChildNodes[1].ChildNodes;
                    XmlNode last_pattern = null;
                    XmlNode last_rule = null;
                    // The nodes are copied to a list first because AppendChild moves them out of
                    // the live ChildNodes collection, which would otherwise shift under the loop.
                    var xmlNodeLists = xmlText.Cast<XmlNode>().ToList();
                    // SVRL comes out flat; this pass nests it so that, for example, P1, R1, A1,
                    // A2, R2, P2, R3, A3 becomes P1{R1{A1,A2}, R2} and P2{R3{A3}}. Nodes seen
                    // before any pattern or rule stay where they are.
                    foreach (XmlNode xmlNode in xmlNodeLists)
                    {
                        if (xmlNode.Name == "svrl:active-pattern")
                            last_pattern = xmlNode;
                        if (xmlNode.Name == "svrl:fired-rule")
                        {
                            last_rule = xmlNode;
                            last_pattern?.AppendChild(last_rule);
                        }
                        if (xmlNode.Name != "svrl:failed-assert")
                            continue;
                        var failed_assert = xmlNode;
                        last_rule?.AppendChild(failed_assert);
                    }


                    // The nested shape built above is what the schematronoutput type's
                    // activepattern, firedrule and failedassert members expect.
                    var serializer = new XmlSerializer(typeof(schematronoutput));
                    schematronoutput output = null;
                    // A GUID in the temp file name keeps concurrent validations from writing to
                    // the same file.
                    var fileToSave = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}_ValidationResults.xml");
                    results.Save(fileToSave);

                    // A FileStream is needed to read the XML document.
                    using (var fs = new FileStream(fileToSave, FileMode.Open))
                    {
                        output = (schematronoutput)serializer.Deserialize(fs);
                    }
                    if (output != null)
                    {

                        // Patterns without fired rules and rules without failed assertions are
                        // skipped, so with P1{R1{A1,A2}} and an empty P2 only A1 and A2 come out.
                        var parsedItems = output.activepattern.Where(apattern => apattern.firedrule != null).SelectMany(apattern => apattern.firedrule, (apattern, frule) => new { apattern, frule }).Where(e => e.frule.failedassert != null).SelectMany(e => e.frule.failedassert, (e, fassert) => fassert);
                        if (parsedItems.Any())
                        {
                            // Each failed assertion becomes one Error, with its SVRL location as
                            // Location and its text as Message.
                            schematronValidatonResults.AddRange(parsedItems.Select(item => new LedgerValidationResult
                            {
                                Location = item.location,
                                Message = item.text,
                                Result = ValidationResultEnum.Error,
                                ValidatorType = ValidatorTypeEnum.Schematron
                            }));

                        }

                        // References are dropped and two collect-and-finalize cycles run so the
                        // large DOM and object graph can be reclaimed; the second cycle frees
                        // objects whose finalizers ran during the first.
                        output = null;

                        results.RemoveAll();
                        results = null;
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }

                }
            }

            return schematronValidatonResults;
        }
        /// <summary>
        /// Eg. accepts a SCH file and a reference to library folder for creating an XSLT file.
        /// </summary>
        /// <param name="schematronBasePath"></param>
        /// <param name="xslBasePath"></param>
        /// <param name="outPath"></param>
        public void SchToXslt(string schematronBasePath, string xslBasePath, string outPath)
        {
            // Unlike Validate, a missing Saxon DLL gives no result or exception here; the method
            // just does nothing.
            if (!CheckSaxonDlls())
            {
                return;
            }

            string rootFolder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            string saxonDllPath = GetNetworkLocation(Path.Combine(Path.Combine(Directory.GetParent(rootFolder).ToString(), "Temelset", "TUIK"), "saxon9he-api.dll"));
            Assembly ReflectionAssembly = AppDomain.CurrentDomain.Load(File.ReadAllBytes(GetNetworkLocation(saxonDllPath)));
            // Only the top level of the folder is searched for .sch files.
            string[] schematronFiles = Directory.GetFiles(schematronBasePath, "*.sch");
            foreach (var schematron in schematronFiles)
            {
                using (var ms = new FileStream(schematron, FileMode.Open, FileAccess.Read))
                {
                    // The three ISO stylesheets must sit in xslBasePath, which has to be an
                    // absolute path for these Uri constructors to succeed.
                    Uri svrlPath = new Uri(Path.Combine(xslBasePath, "iso_svrl_for_xslt2.xsl"));
                    Uri includePath = new Uri(Path.Combine(xslBasePath, "iso_dsdl_include.xsl"));
                    Uri abstractPath = new Uri(Path.Combine(xslBasePath, "iso_abstract_expand.xsl"));

                    // The steps run in a fixed order: includes are resolved, abstract patterns
                    // expanded, and the result compiled into an SVRL-producing XSLT; each output
                    // stream feeds the next step.
                    var includedSch = TransformSchematronXsl(ms, includePath, schematron, ReflectionAssembly);
                    var abstractSch = TransformSchematronXsl(includedSch, abstractPath, schematron, ReflectionAssembly);
                    var svrlXslt = TransformSchematronXsl(abstractSch, svrlPath, schematron, ReflectionAssembly);

                    string filename = Path.GetFileNameWithoutExtension(schematron);
                    // FileMode.Create overwrites an existing .xslt of the same name in outPath.
                    using (var outFile = new FileStream(Path.Combine(outPath, $"{filename}.xslt"), FileMode.Create))
                    {
                        svrlXslt.CopyTo(outFile);
                    }
                }
            }
        }

        /// <summary>
        /// Runs one XSLT, given by URI, over a stream through Saxon reached by reflection. The .sch
        /// path serves as base URI for both the source and the compiler, so relative references
        /// resolve against the schema's folder.
        /// </summary>
        private Stream TransformSchematronXsl(Stream xmlstream, Uri xsltUri, string builderRelativePath, Assembly saxonAssembly)
        {

            string transform1RelativePath = builderRelativePath;
            string transform2RelativePath = builderRelativePath;

            var processorInstance = saxonAssembly.CreateInstance("Saxon.Api.Processor");
            var newDocBuilderMethod = processorInstance.GetType().GetMethod("NewDocumentBuilder");
            var docBuilderInstance = newDocBuilderMethod.Invoke(processorInstance, null);

            var docBuilderBaseUriProperty = docBuilderInstance.GetType().GetProperty("BaseUri");
            docBuilderBaseUriProperty.SetValue(docBuilderInstance, new Uri(transform2RelativePath), null);
            var docBuilderResolverProperty = docBuilderInstance.GetType().GetProperty("XmlResolver");
            // Here the resolver is a plain XmlUrlResolver with no permission wrapper, unlike the
            // stream overload.
            docBuilderResolverProperty.SetValue(docBuilderInstance, new XmlUrlResolver(), null);

            var xdmNodeType = saxonAssembly.GetType("Saxon.Api.XdmNode");

            // Matching is by signature only, XdmNode returned and a single Stream taken, so the
            // method name is never checked and the first match is used.
            var loadMethods = GetMethodsBySig(docBuilderInstance.GetType(), xdmNodeType, typeof(Stream));

            if (loadMethods.Any())
            {
                // Any exception thrown inside an invoked Saxon method reaches the caller wrapped
                // in TargetInvocationException rather than as a null return.
                var xmlSrc = loadMethods.First().Invoke(docBuilderInstance, new object[] { xmlstream });

                var newCompilerMethod = processorInstance.GetType().GetMethod("NewXsltCompiler");
                var compilerInstance = newCompilerMethod.Invoke(processorInstance, null);

                var compilerBaseUriProperty = compilerInstance.GetType().GetProperty("BaseUri");
                compilerBaseUriProperty.SetValue(compilerInstance, new Uri(transform1RelativePath), null);
                var compilerErrorListProperty = compilerInstance.GetType().GetProperty("ErrorList");
                // Compile errors collect in this list, which is read back after Load; any entry
                // makes the method return null.
                compilerErrorListProperty.SetValue(compilerInstance, new List<Exception>(), null);
                var compilerLangProperty = compilerInstance.GetType().GetProperty("XsltLanguageVersion");
                // XSLT 2.0 is set because the ISO stylesheets target XSLT 2.
                compilerLangProperty.SetValue(compilerInstance, "2.0", null);

                var xsltExecutableType = saxonAssembly.GetType("Saxon.Api.XsltExecutable");

                // Picks the compile overload that takes the stylesheet as a Uri.
                var compileMethods = GetMethodsBySig(compilerInstance.GetType(), xsltExecutableType, typeof(Uri));
                if (!compileMethods.Any())
                {
                    return null;
                }

                var compileMethod = compileMethods.First();


                var xsltExec = compileMethod.Invoke(compilerInstance, new object[] { xsltUri });

                var exec = xsltExec.GetType().GetMethod("Load");
                if (exec == null)
                {
                    return null;
                }
                var useExec = exec.Invoke(xsltExec, null);

                var useCompilerErrorListProperty =
                    (List<Exception>)compilerErrorListProperty.GetValue(compilerInstance, null);
                if (useCompilerErrorListProperty != null && useCompilerErrorListProperty.Any())
                {
                    return null;
                }

                var resultDoc = useExec.GetType().GetProperty("InitialContextNode");
                // The parsed source document becomes the node the stylesheet starts from.
                resultDoc.SetValue(useExec, xmlSrc, null);


                // Output goes to an in-memory stream that the caller owns.
                var bsw = new MemoryStream();
                var ser = saxonAssembly.CreateInstance("Saxon.Api.Serializer");
                if (ser == null)
                {
                    return null;
                }

                var setOutStream = ser.GetType().GetMethod("SetOutputStream");
                if (setOutStream == null)
                {
                    return null;
                }
                setOutStream.Invoke(ser, new object[] { bsw });

                var run = useExec.GetType().GetMethod("Run");
                if (run == null)
                {
                    return null;
                }

                run.Invoke(useExec, new object[] { ser });
                // Rewound so callers can read the result from the beginning.
                bsw.Position = 0;
                return bsw;
            }
            return null;
        }

        /// <summary>
        /// Same Saxon reflection pipeline as the Uri overload, but the stylesheet comes in as a
        /// stream and base URIs point into the temp folder, with fileName as the source document's
        /// name.
        /// </summary>
        private Stream TransformSchematronXsl(Stream xmlstream, Stream xslstream, Assembly saxonAssembly, string fileName)
        {
            string transform1RelativePath = Path.GetTempPath();
            string transform2RelativePath = Path.Combine(Path.GetTempPath(), fileName);

            var processorInstance = saxonAssembly.CreateInstance("Saxon.Api.Processor");
            var newDocBuilderMethod = processorInstance.GetType().GetMethod("NewDocumentBuilder");
            var docBuilderInstance = newDocBuilderMethod.Invoke(processorInstance, null);

            var docBuilderBaseUriProperty = docBuilderInstance.GetType().GetProperty("BaseUri");
            docBuilderBaseUriProperty.SetValue(docBuilderInstance, new Uri(transform2RelativePath), null);
            var docBuilderResolverProperty = docBuilderInstance.GetType().GetProperty("XmlResolver");
            // Wrapping the resolver with an empty PermissionSet limits what the document builder's
            // resolver may fetch while the ledger is parsed.
            docBuilderResolverProperty.SetValue(docBuilderInstance, new XmlSecureResolver(new XmlUrlResolver(), new PermissionSet(PermissionState.None)), null);

            var xdmNodeType = saxonAssembly.GetType("Saxon.Api.XdmNode");

            var loadMethods = GetMethodsBySig(docBuilderInstance.GetType(), xdmNodeType, typeof(Stream));

            if (loadMethods.Any())
            {
                var xmlSrc = loadMethods.First().Invoke(docBuilderInstance, new object[] { xmlstream });

                var newCompilerMethod = processorInstance.GetType().GetMethod("NewXsltCompiler");
                var compilerInstance = newCompilerMethod.Invoke(processorInstance, null);

                var compilerBaseUriProperty = compilerInstance.GetType().GetProperty("BaseUri");
                compilerBaseUriProperty.SetValue(compilerInstance, new Uri(transform1RelativePath), null);
                var compilerErrorListProperty = compilerInstance.GetType().GetProperty("ErrorList");
                compilerErrorListProperty.SetValue(compilerInstance, new List<Exception>(), null);
                var compilerLangProperty = compilerInstance.GetType().GetProperty("XsltLanguageVersion");
                compilerLangProperty.SetValue(compilerInstance, "2.0", null);

                var xsltExecutableType = saxonAssembly.GetType("Saxon.Api.XsltExecutable");

                // Picks the compile overload that takes the stylesheet as a Stream, since it comes
                // from an embedded resource.
                var compileMethods = GetMethodsBySig(compilerInstance.GetType(), xsltExecutableType, typeof(Stream));
                if (!compileMethods.Any())
                {
                    return null;
                }

                var compileMethod = compileMethods.First();


                // Exceptions from the compiler surface as TargetInvocationException; an error left
                // in ErrorList only yields null further down.
                var xsltExec = compileMethod.Invoke(compilerInstance, new object[] { xslstream });

                var exec = xsltExec.GetType().GetMethod("Load");
                if (exec == null)
                {
                    return null;
                }
                var useExec = exec.Invoke(xsltExec, null);

                var useCompilerErrorListProperty =
                    (List<Exception>)compilerErrorListProperty.GetValue(compilerInstance, null);
                if (useCompilerErrorListProperty != null && useCompilerErrorListProperty.Any())
                {
                    return null;
                }

                var resultDoc = useExec.GetType().GetProperty("InitialContextNode");
                resultDoc.SetValue(useExec, xmlSrc, null);


                var bsw = new MemoryStream();
                var ser = saxonAssembly.CreateInstance("Saxon.Api.Serializer");
                if (ser == null)
                {
                    return null;
                }

                var setOutStream = ser.GetType().GetMethod("SetOutputStream");
                if (setOutStream == null)
                {
                    return null;
                }
                setOutStream.Invoke(ser, new object[] { bsw });

                var run = useExec.GetType().GetMethod("Run");
                if (run == null)
                {
                    return null;
                }

                run.Invoke(useExec, new object[] { ser });
                bsw.Position = 0;
                return bsw;
            }
            return null;
        }

        private bool CheckSaxonDlls()
        {


            string rootFolder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            // Path.GetDirectoryName returns null for a root path, which is reported here as a
            // missing DLL.
            if (rootFolder == null) return false;
            string saxonDllPath = Path.Combine(Path.Combine(Directory.GetParent(rootFolder).ToString(),"Temelset", "TUIK"), "saxon9he-api.dll");
            // Uses the same folder layout as Validate, so a true result means Validate will look
            // for the DLL at this same resolved path.
            return (File.Exists(GetNetworkLocation(saxonDllPath)));
        }

        /// <summary>
        /// Finds public methods by exact types: the return type and each parameter type must be
        /// equal, not merely assignable. A null or empty parameter list matches only parameterless
        /// methods, so (XdmNode, Stream) matches a method returning XdmNode with one Stream
        /// parameter and nothing else.
        /// </summary>
        private static IEnumerable<MethodInfo> GetMethodsBySig(Type type, Type returnType, params Type[] parameterTypes)
        {
            return type.GetMethods().Where(m =>
            {
                if (m.ReturnType != returnType)
                    return false;

                ParameterInfo[] parameters = m.GetParameters();
                if ((parameterTypes == null || parameterTypes.Length == 0))
                    return parameters.Length == 0;

                if (parameters.Length != parameterTypes.Length)
                    return false;

                for (int i = 0; i < parameterTypes.Length; i++)
                {
                    if (parameters[i].ParameterType != parameterTypes[i])
                        return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Rewrites a path on a mapped drive letter to the RemotePath stored under
        /// HKCU\Network\&lt;letter&gt;; with Z mapped to R, Z:\Apps\x.dll becomes R\Apps\x.dll.
        /// Other paths come back unchanged.
        /// </summary>
        private static string GetNetworkLocation(string rootFolder)
        {
            try
            {
                // Length must exceed two, so a bare "Z:" is never rewritten; only a letter
                // followed by a colon is considered.
                if (rootFolder.Length > 2 && rootFolder[1] == ':')
                {
                    char dl = rootFolder[0];
                    if ((dl >= 'a' && dl <= 'z') || (dl >= 'A' && dl <= 'Z'))
                    {
                        Microsoft.Win32.RegistryKey registryHKCU = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Network");
                        if (registryHKCU != null)
                        {
                            string[] subKeyNames = registryHKCU.GetSubKeyNames();
                            foreach (var subKeyName in subKeyNames)
                            {
                                Microsoft.Win32.RegistryKey key = registryHKCU.OpenSubKey(subKeyName);
                                if (key == null)
                                {
                                    continue;
                                }
                                else if (!dl.ToString().Equals(subKeyName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    continue;
                                }

                                // A missing RemotePath yields an empty string, so the drive prefix
                                // is then simply removed.
                                object rp = key.GetValue("RemotePath", string.Empty);
                                // Replace is ordinal and case-sensitive and changes every
                                // occurrence of the prefix, not only the leading one.
                                rootFolder = rootFolder.Replace(dl + ":", rp.ToString());

                                break;
                            }
                        }
                    }


                }

            }
            catch
            {
                // Any failure, such as a registry access error, falls back to the path as it
                // stood.
                return rootFolder;
            }

            return rootFolder;
        }
    }
    /// <summary>
    /// Schema validator class. Schema validations implemented with XmlSchema and XmlReader libraries.
    /// </summary>
    [ComVisible(false)]
    public class SchemaValidator
    {

        /// <summary>
        /// Results are only appended to and never cleared, so a reused instance keeps the findings
        /// of earlier calls.
        /// </summary>
        public List<LedgerValidationResult> Results { get; set; }

        public SchemaValidator()
        {
            Results = new List<LedgerValidationResult>();
        }

        public void Validate(byte[] ledgerBytes)
        {
            ValidateInternal(ledgerBytes, "edefter.xsd");
        }
        public void ValidateEnvanter(byte[] ledgerBytes)
        {
            ValidateInternal(ledgerBytes, "envanter.xsd");
        }

        /// <summary>
        /// Builds reader settings over embedded schemas only and reads the whole document so that
        /// every validation event reaches ValidationCallBack.
        /// </summary>
        public void ValidateInternal(byte[] ledgerBytes, string mainSchema)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.Reset();
            settings.ValidationEventHandler += ValidationCallBack;
            // With no resolver, imports and includes inside the XSDs are not fetched, so every
            // schema they need has to be added explicitly below.
            settings.Schemas.XmlResolver = null;

            // If a resource is missing, GetXsdStreamFromAssembly returns null and Add throws
            // ArgumentNullException.
            settings.Schemas.Add("http://www.edefter.gov.tr", GetXsdStreamFromAssembly(mainSchema));
            settings.Schemas.Add("http://www.edefter.gov.tr/ek", GetXsdStreamFromAssembly("edefter_ek.xsd"));

            settings.Schemas.Add("http://www.xbrl.org/2003/instance", GetXsdStreamFromAssembly("xbrl-instance-2003-12-31.xsd"));
            settings.Schemas.Add("http://www.xbrl.org/2003/linkbase", GetXsdStreamFromAssembly("xbrl-linkbase-2003-12-31.xsd"));
            settings.Schemas.Add("http://www.xbrl.org/2003/XLink", GetXsdStreamFromAssembly("xl-2003-12-31.xsd"));
            settings.Schemas.Add("http://www.w3.org/1999/xlink", GetXsdStreamFromAssembly("xlink-2003-12-31.xsd"));
            settings.Schemas.Add("http://uri.etsi.org/01903/v1.3.2#", GetXsdStreamFromAssembly("XAdES.xsd"));
            settings.Schemas.Add("http://uri.etsi.org/01903/v1.4.1#", GetXsdStreamFromAssembly("XAdESv141.xsd"));
            settings.Schemas.Add("http://www.w3.org/2000/09/xmldsig#", GetXsdStreamFromAssembly("xmldsig-core-schema.xsd"));
            settings.Schemas.Add("http://www.xbrl.org/int/gl/bus/2006-10-25", GetXsdStreamFromAssembly("gl-bus-2006-10-25.xsd"));
            settings.Schemas.Add("http://www.xbrl.org/int/gl/cor/2006-10-25", GetXsdStreamFromAssembly("gl-cor-2006-10-25.xsd"));
            settings.Schemas.Add("http://www.xbrl.org/int/gl/gen/2006-10-25", GetXsdStreamFromAssembly("gl-gen-2006-10-25.xsd"));
            settings.Schemas.Add("http://www.xbrl.org/int/gl/muc/2006-10-25", GetXsdStreamFromAssembly("gl-muc-2006-10-25.xsd"));
            // A second schema for an already added namespace is allowed; XmlSchemaSet keeps
            // several schemas per target namespace.
            settings.Schemas.Add("http://www.xbrl.org/int/gl/bus/2006-10-25", GetXsdStreamFromAssembly("gl-bus-content-2006-10-25.xsd"));
            settings.Schemas.Add("http://www.xbrl.org/int/gl/cor/2006-10-25", GetXsdStreamFromAssembly("gl-cor-content-2006-10-25.xsd"));
            settings.Schemas.Add("http://www.xbrl.org/int/gl/muc/2006-10-25", GetXsdStreamFromAssembly("gl-muc-content-2006-10-25.xsd"));
            settings.Schemas.Add("http://www.xbrl.org/int/gl/plt/2006-10-25", GetXsdStreamFromAssembly("gl-plt-2006-10-25.xsd"));


            settings.ValidationType = ValidationType.Schema;

            try
            {
                using (var ms = new MemoryStream(ledgerBytes))
                {
                    // Reading to the end is what drives validation; malformed XML throws
                    // XmlException, which is not caught here.
                    using (XmlReader xr = XmlReader.Create(ms, settings))
                    {
                        while (xr.Read()) ;
                    }
                }
            }
            catch (XmlSchemaValidationException e)
            {

                // The resource key and format arguments are read by name through ReflectionHelper;
                // with no key, or with no text for it in the project's resources, nothing is
                // added.
                var args = (object[])ReflectionHelper.GetPropertyValue(e, "Args");

                var v1 = ReflectionHelper.GetPropertyValue(e, "GetRes");
                if (v1 == null)
                    return;

                string resourceContent = EDefterLib.Properties.Resources.ResourceManager.GetString(v1.ToString());

                if (string.IsNullOrEmpty(resourceContent))
                    return;

                // Location holds the line and column of the exception, labelled in Turkish.
                Results.Add(new LedgerValidationResult
                {
                    Message = string.Format(resourceContent, args),
                    Location = e != null ? $"(Satır:{e.LineNumber},Sütun:{e.LinePosition})" : string.Empty,
                    Result = ValidationResultEnum.Error,
                    ValidatorType = ValidatorTypeEnum.Schema
                });

            }

        }

        /// <summary>
        /// Turns each validation event into a result whose message comes from the project's
        /// resources, keyed by the exception's resource name and formatted with its arguments.
        /// Warnings become Warning results; every other severity becomes Error.
        /// </summary>
        private void ValidationCallBack(object sender, ValidationEventArgs args)
        {

            XmlSchemaException e = args.Exception;

            var argsObj = (object[])ReflectionHelper.GetPropertyValue(e, "Args");

            var v1 = ReflectionHelper.GetPropertyValue(e, "GetRes");
            if (v1 == null)
                return;

            string resourceContent = EDefterLib.Properties.Resources.ResourceManager.GetString(v1.ToString());

            // Events whose key has no local text are dropped, so Results can be empty even when
            // the reader reported problems.
            if (string.IsNullOrEmpty(resourceContent))
                return;

            if (args.Severity == XmlSeverityType.Warning)
            {
                Results.Add(new LedgerValidationResult
                {
                    Message = string.Format(resourceContent, argsObj),
                    Location = e != null ? $"(Satır:{e.LineNumber},Sütun:{e.LinePosition})" : string.Empty,
                    Result = ValidationResultEnum.Warning,
                    ValidatorType = ValidatorTypeEnum.Schema
                });
            }
            else
            {

                Results.Add(new LedgerValidationResult
                {
                    Message = string.Format(resourceContent, argsObj),
                    Location = e != null ? $"(Satır:{e.LineNumber},Sütun:{e.LinePosition})" : string.Empty,
                    Result = ValidationResultEnum.Error,
                    ValidatorType = ValidatorTypeEnum.Schema
                });
            }

        }

        /// <summary>
        /// Finds an embedded resource whose name ends with schemaName; when several match, the
        /// first in manifest order is used, and null is returned when none exists.
        /// </summary>
        private XmlReader GetXsdStreamFromAssembly(string schemaName)
        {
            var xsdMatch = Assembly.GetExecutingAssembly().GetManifestResourceNames().Where(t => t.EndsWith(schemaName));
            var matchResults = xsdMatch as string[] ?? xsdMatch.ToArray();
            if (!matchResults.Any()) return null;

            var dllStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(matchResults.First());

            return dllStream == null ? null : XmlReader.Create(dllStream);
        }
    }
    /// <summary>
    /// XML File Serializator class.
    /// </summary>
    [ComVisible(false)]
    public static class Serializer
    {

        /// <summary>
        /// Deserializes bytes into T; XmlSerializer reports malformed or mismatched XML as
        /// InvalidOperationException.
        /// </summary>
        public static T Deserialize<T>(byte[] xmlBytes)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using(MemoryStream ms = new MemoryStream(xmlBytes))
            {
                return (T)serializer.Deserialize(ms);
            }
        }
        /// <summary>
        /// The serializer is built for T, not for o's runtime type, so o must be a T or a type that
        /// serializer knows, otherwise Serialize throws InvalidOperationException.
        /// </summary>
        public static byte[] Serialize<T>(object o)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(ms, o);
                return ms.ToArray();
            }
        }
    }
}
