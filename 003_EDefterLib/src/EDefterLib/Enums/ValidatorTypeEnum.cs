/*
 * Validator kinds with StringValue labels, numbered 0 to 3; Schematron is the default zero value.
 */
using EDefterLib.utils;
using System.Runtime.InteropServices;

namespace EDefterLib.Enums
{
    [ComVisible(false)]
    public enum ValidatorTypeEnum
    {
        [StringValue("Şematron")]
        Schematron = 0,
        [StringValue("İmza")]
        Signature = 1,
        [StringValue("Şema")]
        Schema = 2,
        [StringValue("Özel")]
        Custom = 3
    }
}
