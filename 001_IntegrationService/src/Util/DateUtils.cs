/*
 * Formats an optional date with IntegrationConstants.SH_DATE_FORMAT and returns null when there is
 * no value.
 */
using System;

namespace IntegrationService.Util
{
    public class DateUtils
    {
        public static string ConvertToDateString(DateTime? datetime)
        {
            return datetime.HasValue ? datetime.Value.ToString(IntegrationConstants.SH_DATE_FORMAT) : null;
        }
    }
}
