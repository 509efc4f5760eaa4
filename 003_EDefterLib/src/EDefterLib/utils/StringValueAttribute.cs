/*
 * Attribute that carries one string, set by the constructor; the setter is protected, so only
 * subclasses can change it.
 */
using System;
using System.Runtime.InteropServices;

namespace EDefterLib.utils
{
    [ComVisible(false)]
    public class StringValueAttribute : Attribute
    {
        public string StringValue { get; protected set; }
        public StringValueAttribute(string value)
        {
            StringValue = value;
        }
    }
}
