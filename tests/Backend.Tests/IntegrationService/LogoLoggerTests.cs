/*
 * Checks that a message logged inside a separate app domain, which uses the service's own config,
 * ends up as a timestamped line in LogoIntegrationService.log beside the test assemblies.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using IntegrationService.Util;
using Xunit;

namespace Backend.Tests.IntegrationService
{
    public class LogoLoggerTests
    {
        [Fact]
        public void LogsThroughTheFileLoggerThatLoggerTypePicks()
        {
            string marker = "marker " + Guid.NewGuid();

            ServiceDomain.Run(() => LogoLogger.Log((string)AppDomain.CurrentDomain.GetData("argument")), marker);

            string logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LogoIntegrationService.log");
            // A line matches only if it is the marker preceded by a two-digit, two-digit,
            // four-digit date and a time whose milliseconds follow a colon. The GUID in the marker
            // keeps lines left by earlier runs from matching.
            Assert.Contains(File.ReadAllLines(logFile), line => Regex.IsMatch(line, @"^\d\d\.\d\d\.\d{4} \d\d:\d\d:\d\d:\d{3} - " + marker + "$"));
        }
    }
}
