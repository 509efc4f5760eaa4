/*
 * Holds one validation outcome: a message, a location, a result and a validator type, each enum
 * also exposed as a display string.
 */
using EDefterLib.Enums;
using System;

namespace EDefterLib.utils
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class LedgerValidationResult
    {
        public string Message { get; set; }
        public string Location { get; set; }
        public ValidationResultEnum Result { get; set; }
        /// <summary>
        /// Parses the enum name back into the same value and returns ValueToString of it for
        /// display.
        /// </summary>
        public string ResultAsString { get { return ((ValidationResultEnum)Enum.Parse(typeof(ValidationResultEnum), Result.ToString())).ValueToString(); } }

        public ValidatorTypeEnum ValidatorType { get; set; }

        public string ValidatorTypeAsString { get { return ((ValidatorTypeEnum)Enum.Parse(typeof(ValidatorTypeEnum), ValidatorType.ToString())).ValueToString(); } }
    }
}
