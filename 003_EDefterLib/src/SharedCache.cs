/*
 * A single static Hashtable that all code in the assembly shares for the process's lifetime.
 */
using System.Collections;

internal class SharedCache
{
    internal static Hashtable Items = new Hashtable();
}
