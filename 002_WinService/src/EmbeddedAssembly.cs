/*
 * Keeps a static cache of assemblies loaded from this executable's manifest resources, keyed by
 * full name, for an AssemblyResolve handler to look up. Load first tries the resource bytes in
 * memory. If that throws, it writes them to the temp folder, reusing an existing file only when
 * its SHA-256 matches, and loads from there. With CopyLocal set it writes the file to the base
 * directory once and loads it. Get returns nothing until Load has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

public class EmbeddedAssembly
{
    /// <summary>
    /// Created on first Load; Get treats a null or empty cache alike and returns null.
    /// </summary>
    static Dictionary<string, Assembly> dic = null;

    public static void Load(string embeddedResource, string fileName, bool CopyLocal)
    {
        if (dic == null)
            dic = new Dictionary<string, Assembly>();

        byte[] ba = null;
        Assembly asm = null;
        Assembly curAsm = Assembly.GetExecutingAssembly();

        using (Stream stm = curAsm.GetManifestResourceStream(embeddedResource))
        {
            if (stm == null)
                throw new Exception(embeddedResource + " is not found in Embedded Resources.");

            ba = new byte[(int)stm.Length];
            if (!CopyLocal)
            {
                ///inmemmory
                stm.Read(ba, 0, (int)stm.Length);
                try
                {
                    asm = Assembly.Load(ba);
                    // Adding a second assembly with the same full name throws.
                    dic.Add(asm.FullName, asm);
                    return;
                }
                catch
                {
                    //inmemmory is not working so fall back to a temp file
                }
            }
            else
            {
                ///local
                string file = AppDomain.CurrentDomain.BaseDirectory + fileName;
                if (!File.Exists(file))
                {
                    FileStream fileStream = new FileStream(file, FileMode.CreateNew);
                    for (int i = 0; i < stm.Length; i++)
                        fileStream.WriteByte((byte)stm.ReadByte());
                    fileStream.Close();
                }

                asm = Assembly.LoadFile(file);
                dic.Add(asm.FullName, asm);
                return;
            }

        }

        // workaround for AccessViolationException/dynamic assemlies
        bool fileOK = false;
        string tempFile = "";
        string fileHash;

        using (SHA256 sha256 = SHA256.Create())
        {
            // Hash of the resource bytes as uppercase hex without dashes, the same form used for
            // the temp file hashes below.
            fileHash = BitConverter.ToString(sha256.ComputeHash(ba)).Replace("-", string.Empty);
            tempFile = Path.GetTempPath() + fileName;
            if (File.Exists(tempFile))
            {
                byte[] bb = File.ReadAllBytes(tempFile);
                string tempHash = BitConverter.ToString(sha256.ComputeHash(bb)).Replace("-", string.Empty);
                if (fileHash == tempHash)
                {
                    fileOK = true;
                }
                else
                {
                    fileOK = false;
                }

            }
            else
            {
                fileOK = false;
            }
        }

        if (!fileOK)
        {
            File.WriteAllBytes(tempFile, ba);
        }

        // The file stays open without write or delete sharing, so its checked content is what gets loaded.
        using (FileStream lockStream = new FileStream(tempFile, FileMode.Open, FileAccess.Read, FileShare.Read))
        using (SHA256 sha256 = SHA256.Create())
        {
            // A temp file whose content differs from the resource at this point causes an
            // exception instead of a load.
            string actualHash = BitConverter.ToString(sha256.ComputeHash(lockStream)).Replace("-", string.Empty);
            if (fileHash != actualHash)
                throw new Exception(tempFile + " does not match the embedded resource.");
            asm = Assembly.LoadFile(tempFile);
        }

        dic.Add(asm.FullName, asm);
    }

    public static Assembly Get(string assemblyFullName)
    {
        if (dic == null || dic.Count == 0)
            return null;

        // Lookup needs the exact full name, including version, culture and public key token.
        if (dic.ContainsKey(assemblyFullName))
            return dic[assemblyFullName];

        return null;
    }

}
