/*
 * Holds the expected digests for one referenced file and tests candidate files against them.
 * tryFile reads a file once and hashes it with every distinct algorithm through a DigestsGroup. It
 * then compares each expected digest and reports matches through callback. tryCmsDigest does the
 * same against a single digest supplied by the caller. A match sets found and filePath. callback
 * must be assigned before either method can report a match, and ProgressEvent is raised while a
 * long file is read.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SignatureVerifier
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class FileDigestReference
    {
        /// <summary>
        /// Pairs an expected digest with a caller object, which is handed back unchanged in the
        /// callback.
        /// </summary>
        public class DigestReference
        {
            public BaseDigest digest;
            public object reference;

            public DigestReference(BaseDigest digest)
            {
                this.digest = digest;
            }
        }

        public int size = -1;

        public List<DigestReference> listDigest = new List<DigestReference>();
        public bool found;
        public String filePath;
        public String referencePath;
        /// <summary>
        /// Called for each reported entry with this object, the expected digest, its reference
        /// object, whether it matched, and the digest it was compared with.
        /// </summary>
        public Delegates.Proc<FileDigestReference, BaseDigest,object, bool,BaseDigest> callback;

        public FileDigestReference(String referencePath)
        {
            this.referencePath = referencePath;
        }
        public void addDigest(BaseDigest digest,object reference)
        {
            DigestReference dr = new DigestReference(digest);
            dr.reference = reference;
            listDigest.Add(dr);
        }

        public class ProgressEventArgs : EventArgs
        {
            private double percent;
            public ProgressEventArgs(double percent)
            {
                this.percent = percent;
            }
        }

        public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
        public event ProgressEventHandler ProgressEvent;

        protected virtual void OnProgress(ProgressEventArgs e)
        {
            if (ProgressEvent != null)
            {
                ProgressEvent(this, e);
            }
        }

        public bool tryCmsDigest(BaseDigest digest, string file)
        {
            foreach (DigestReference reference in this.listDigest)
            {
                if (reference.digest.digestAlg != digest.digestAlg)
                    continue;
                // The first matching entry wins: later entries are not tried, and the callback
                // fires once.
                if (reference.digest.compare(digest))
                {
                    this.found = true;
                    this.filePath = file;
                    callback(this, reference.digest, reference.reference, true, digest);
                    return true;
                }
            }
            return false;
        }

        public void tryFile(String file)
        {
            tryFile(file, false);
        }

        public void tryFile(String file, bool forced)
        {
            FileStream fs = null;

            try
            {
                fs = new FileStream(file, FileMode.Open, FileAccess.Read);
                // Expected digests that share an algorithm share one hashing pass, because the
                // group keeps one digest per OID.
                DigestsGroup<DigestReference> digests = new DigestsGroup<DigestReference>();
                foreach (DigestReference reference in this.listDigest)
                {
                    digests.addDigest(reference, reference.digest.digestAlg);
                }

                byte[] buffer = new byte[8192];
                long max_length = 0;
                if (fs.CanSeek)
                    max_length = fs.Length;
                long current_length = 0;
                int loops = 0;
                int bytesRead;
                // An empty seekable file skips the read loop but still gets one empty update, so
                // each digest receives an update call.
                if (fs.Length != 0 || !fs.CanSeek)
                {

                    while ((bytesRead = fs.Read(buffer, 0,
                      buffer.Length)) > 0)
                    {
                        current_length += bytesRead;
                        loops++;
                        // Progress is raised every 101 reads, about 800 KiB at 8192 bytes per
                        // read; after the first 101 reads of a 10,000,000-byte file, 827,392 bytes
                        // have been read and the percentage is about 8.27.
                        if (loops > 100)
                        {
                            loops = 0;
                            OnProgress(new ProgressEventArgs(current_length * 100d / max_length));
                        }
                        digests.updateBlock(buffer, 0, bytesRead);
                    }
                }
                else
                    digests.updateBlock(new byte[0]);

                fs.Close();
                // When forced is true the callbacks run even if nothing matched; otherwise a
                // single matching entry is enough.
                bool isFull = forced;
                foreach (DigestReference reference in this.listDigest)
                {
                    // The expected digest's own compare decides the result, so an expected digest
                    // based on a signature verifies itself against the computed hash.
                    if (!reference.digest.compare(digests[reference])) continue;
                    isFull = true;
                }

                if (isFull)
                {
                    found = true;
                    filePath = file;
                    foreach (DigestReference reference in this.listDigest)
                    {
                        if (forced)
                        {
                            // forzado
                            // callback para todos
                            callback(this, reference.digest, reference.reference, reference.digest.compare(digests[reference]), digests[reference]);
                        }
                        else
                        {
                            // no forzado
                            // callback solo para comparados
                            if (!reference.digest.compare(digests[reference])) continue;
                            callback(this, reference.digest, reference.reference, true, digests[reference]);
                        }
                    }
                    // A match ends the method here; the stream was already closed above.
                    return;
                }
            }
            catch { }
            // Reached when no entry matched or an exception was thrown above; the extra close is
            // guarded in the same way.
            try
            {
                if (fs != null) fs.Close();
            }
            catch { }
        }
    }
}
