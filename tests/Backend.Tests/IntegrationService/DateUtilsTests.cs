using System;
using IntegrationService.Util;
using Xunit;

namespace Backend.Tests.IntegrationService
{
    public class DateUtilsTests
    {
        [Fact]
        public void FormatsDatesForTheSafetyHealthServiceAndKeepsNull()
        {
            Assert.Equal("05.03.2024", DateUtils.ConvertToDateString(new DateTime(2024, 3, 5, 17, 4, 0)));
            Assert.Null(DateUtils.ConvertToDateString(null));
        }
    }
}
