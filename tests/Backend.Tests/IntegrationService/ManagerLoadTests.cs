/*
 * Drives Manager.Load for inserts, updates and deletes inside a separate app domain built from the
 * service's config, against an HrIntegrationService hosted in this process on a free loopback
 * port. The constructor picks the port and opens the host, and Dispose closes it after each test.
 * Each test hands a static body and the port to ServiceDomain.Run. The body builds a fresh Manager
 * and stores its results as a string array under "result". The test then checks that array and
 * what the hosted instance recorded, read back through _standIn.Get.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using IntegrationService;
using IntegrationService.Model;
using SafetyHealthIntegration;
using SafetyHealthServer;
using Xunit;

namespace Backend.Tests.IntegrationService
{
    /// <summary>
    /// Manager.Load in an app domain with the service's config, against the stand-in SH server
    /// that each test starts on a free port.
    /// </summary>
    public class ManagerLoadTests : IDisposable
    {
        private readonly HrIntegrationService _standIn = new HrIntegrationService(null);
        private readonly ServiceHost _host;
        private readonly int _port;

        public ManagerLoadTests()
        {
            // Binding to port 0 lets the OS choose a free port. The listener is stopped at once so
            // that the service host can bind the same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The host is opened on the same instance the tests later query, so records that the
            // Manager sends from the other domain can be read here directly.
            _host = HrIntegrationService.Open(_standIn, _port);
        }

        public void Dispose()
        {
            _host.Close();
        }

        [Fact]
        public void InsertOfEachKindAnswersSuccessWithAGuid()
        {
            // The argument is null because the bodies read nothing from it. The cast holds because
            // every body stores a string array.
            var results = (string[])ServiceDomain.Run(InsertEachKind, null, _port);

            Assert.Equal(7, results.Length);
            // Each entry reads "ResultType AffectedRecordId", so dropping the eight-character
            // "SUCCESS " prefix must leave a parseable GUID. The raw entry is shown if the check
            // fails.
            Assert.All(results, result => Assert.True(Guid.TryParse(result.Substring("SUCCESS ".Length), out _) && result.StartsWith("SUCCESS "), result));
            // Company "7", inserted from the other domain, must be stored under its CompanyId with
            // the name that was sent.
            Assert.Equal("Acme", ((CompanyTemp)_standIn.Get("Company", "7")).Name);
        }

        [Fact]
        public void UpdateAfterInsertSucceedsAndUnknownRecordsAnswerAnError()
        {
            var results = (string[])ServiceDomain.Run(UpdateAndDelete, null, _port);

            // Updating D1, which was inserted first, succeeds. Updating and deleting D9, which was
            // never inserted, both come back as ERROR.
            Assert.Equal(new[] { "SUCCESS", "ERROR", "ERROR" }, results);
            Assert.Equal("Quality", ((DepartmentTemp)_standIn.Get("Department", "D1")).Name);
        }

        [Fact]
        public void LocationUpdateKeepsTheRemoteDangerClassAndTheInspectorKeepsTheXml()
        {
            var results = (string[])ServiceDomain.Run(UpdateLocation, null, _port);

            Assert.Equal("SUCCESS", results[0]);
            var stored = (LocationTemp)_standIn.Get("Location", "L1");
            // The name follows the update, but DangerClass stays at 3 from the insert even though
            // the update sent 1.
            Assert.Equal((3, "Plant 2"), (stored.DangerClass, stored.Name));
            // results[1] and results[2] are the request and response XML that were left on the
            // static TransformChangeHistoryDto after the update call.
            Assert.Contains("UpdateLocation", results[1]);
            Assert.Contains("Plant 2", results[1]);
            Assert.Contains("SUCCESS", results[2]);
        }

        private static Manager NewManager()
        {
            // This is assigned before the Manager is built. UpdateLocation later reads its
            // RequestXml and ResponseXml from this same static instance.
            Manager.TransformChangeHistoryDto = new TransformChangeHistoryDTO();
            return new Manager();
        }

        private static void InsertEachKind()
        {
            Manager manager = NewManager();
            // Each entity name that Load is called with is paired with the record type passed for
            // it. Employee's BirthDate is already a string at this point.
            var records = new (string, IDTO)[]
            {
                ("Company", new CompanyTemp { CompanyId = "7", Name = "Acme" }),
                ("Location", new LocationTemp { LocationId = "L1", CompanyId = "7" }),
                ("Profession", new PersonelJobTemp { PersonelJobId = "J1" }),
                ("Position", new PersonelTitleTemp { PersonelTitleId = "T1" }),
                ("Department", new DepartmentTemp { DepartmentId = "D1" }),
                ("DepartmentUnit", new DepartmentUnitTemp { DepartmentUnitId = "U1" }),
                ("Employee", new PersonelTemp { PersonelId = "P1", BirthDate = "07.05.1990" })
            };
            // Select is lazy, but ToArray runs it right away, so all seven Loads happen in order
            // before the array is stored for the outer domain.
            AppDomain.CurrentDomain.SetData("result", records
                .Select(record => manager.Load(record.Item1, "Insert", record.Item2))
                .Select(result => result.ResultType + " " + result.AffectedRecordId).ToArray());
        }

        private static void UpdateAndDelete()
        {
            Manager manager = NewManager();
            // D1 is inserted first so that the Update that follows has a record to change.
            manager.Load("Department", "Insert", new DepartmentTemp { DepartmentId = "D1", Name = "Maintenance" });
            AppDomain.CurrentDomain.SetData("result", new[]
            {
                manager.Load("Department", "Update", new DepartmentTemp { DepartmentId = "D1", Name = "Quality" }),
                manager.Load("Department", "Update", new DepartmentTemp { DepartmentId = "D9" }),
                manager.Load("Department", "Delete", new DepartmentTemp { DepartmentId = "D9" })
            }.Select(result => result.ResultType.ToString()).ToArray());
        }

        private static void UpdateLocation()
        {
            Manager manager = NewManager();
            // The insert sets DangerClass to 3 so that the later update, which sends 1, shows
            // which value survives.
            manager.Load("Location", "Insert", new LocationTemp { LocationId = "L1", CompanyId = "7", DangerClass = 3 });
            OperationResult result = manager.Load("Location", "Update", new LocationTemp { LocationId = "L1", CompanyId = "7", DangerClass = 1, Name = "Plant 2" });
            AppDomain.CurrentDomain.SetData("result", new[] { result.ResultType.ToString(), Manager.TransformChangeHistoryDto.RequestXml, Manager.TransformChangeHistoryDto.ResponseXml });
        }
    }
}
