// Stands in for the remote safety-and-health HR integration SOAP service (see Program.cs): keeps
// the records it is sent per kind, keyed by their HR id, and answers as the proxy's callers expect.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.ServiceModel;
using SafetyHealthIntegration;

namespace SafetyHealthServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class HrIntegrationService : IHrIntegrationService
    {
        public const string Path = "/HrIntegrationService/HrIntegrationService.svc";

        private readonly ConcurrentDictionary<string, Tuple<Guid, object>> _records = new ConcurrentDictionary<string, Tuple<Guid, object>>();
        private readonly TextWriter _out;

        public HrIntegrationService(TextWriter output)
        {
            _out = output;
        }

        public static ServiceHost Open(HrIntegrationService service, int port)
        {
            var host = new ServiceHost(service, new Uri("http://127.0.0.1:" + port + Path));
            host.AddServiceEndpoint(typeof(IHrIntegrationService), new BasicHttpBinding(), "");
            host.Open();
            return host;
        }

        /// <summary>
        /// The stored record of a kind ("Company", "Location", "PersonelJob", ...) and HR id, or null.
        /// </summary>
        public object Get(string kind, string id)
        {
            return _records.TryGetValue(kind + ":" + id, out var record) ? record.Item2 : null;
        }

        private OperationResult Insert(string kind, string id, object record)
        {
            var stored = Tuple.Create(Guid.NewGuid(), record);
            _records[kind + ":" + id] = stored;
            return Answer("Insert", kind, id, stored);
        }

        private OperationResult Update(string kind, string id, object record)
        {
            Tuple<Guid, object> stored = null;
            if (_records.TryGetValue(kind + ":" + id, out var old))
            {
                stored = _records[kind + ":" + id] = Tuple.Create(old.Item1, record);
            }
            return Answer("Update", kind, id, stored);
        }

        private OperationResult Delete(string kind, string id)
        {
            _records.TryRemove(kind + ":" + id, out var stored);
            return Answer("Delete", kind, id, stored);
        }

        private OperationResult Answer(string operation, string kind, string id, Tuple<Guid, object> stored)
        {
            var result = stored == null
                ? new OperationResult { ResultType = OperationResultType.ERROR, ResultText = "No " + kind + " record " + id }
                : new OperationResult { ResultType = OperationResultType.SUCCESS, AffectedRecordId = stored.Item1.ToString() };
            _out?.WriteLine("{0} {1} {2}: {3} {4}", operation, kind, id, result.ResultType, result.AffectedRecordId ?? result.ResultText);
            return result;
        }

        public OperationResult InsertCompany(AuthenticationData authenticationData, CompanyTemp companyTemp) => Insert("Company", companyTemp.CompanyId, companyTemp);
        public OperationResult UpdateCompany(AuthenticationData authenticationData, CompanyTemp companyTemp) => Update("Company", companyTemp.CompanyId, companyTemp);
        public OperationResult DeleteCompany(AuthenticationData authenticationData, CompanyTemp companyTemp) => Delete("Company", companyTemp.CompanyId);

        public OperationResult InsertLocation(AuthenticationData authenticationData, LocationTemp locationTemp) => Insert("Location", locationTemp.LocationId, locationTemp);
        public OperationResult UpdateLocation(AuthenticationData authenticationData, LocationTemp locationTemp) => Update("Location", locationTemp.LocationId, locationTemp);
        public OperationResult DeleteLocation(AuthenticationData authenticationData, LocationTemp locationTemp) => Delete("Location", locationTemp.LocationId);

        public LocationOperationResult GetLocation(AuthenticationData authenticationData, string locationId, string companyId)
        {
            var location = Get("Location", locationId) as LocationTemp;
            return location != null && location.CompanyId == companyId
                ? new LocationOperationResult { ResultType = OperationResultType.SUCCESS, EntityDto = location }
                : new LocationOperationResult { ResultType = OperationResultType.ERROR, ResultText = "No Location record " + locationId };
        }

        public OperationResult InsertPersonelJob(AuthenticationData authenticationData, PersonelJobTemp personelJobTemp) => Insert("PersonelJob", personelJobTemp.PersonelJobId, personelJobTemp);
        public OperationResult UpdatePersonelJob(AuthenticationData authenticationData, PersonelJobTemp personelJobTemp) => Update("PersonelJob", personelJobTemp.PersonelJobId, personelJobTemp);
        public OperationResult DeletePersonelJob(AuthenticationData authenticationData, PersonelJobTemp personelJobTemp) => Delete("PersonelJob", personelJobTemp.PersonelJobId);

        public OperationResult InsertPersonelTitle(AuthenticationData authenticationData, PersonelTitleTemp personelTitleTemp) => Insert("PersonelTitle", personelTitleTemp.PersonelTitleId, personelTitleTemp);
        public OperationResult UpdatePersonelTitle(AuthenticationData authenticationData, PersonelTitleTemp personelTitleTemp) => Update("PersonelTitle", personelTitleTemp.PersonelTitleId, personelTitleTemp);
        public OperationResult DeletePersonelTitle(AuthenticationData authenticationData, PersonelTitleTemp personelTitleTemp) => Delete("PersonelTitle", personelTitleTemp.PersonelTitleId);

        public OperationResult InsertDepartment(AuthenticationData authenticationData, DepartmentTemp departmentTemp) => Insert("Department", departmentTemp.DepartmentId, departmentTemp);
        public OperationResult UpdateDepartment(AuthenticationData authenticationData, DepartmentTemp departmentTemp) => Update("Department", departmentTemp.DepartmentId, departmentTemp);
        public OperationResult DeleteDepartment(AuthenticationData authenticationData, DepartmentTemp departmentTemp) => Delete("Department", departmentTemp.DepartmentId);

        public OperationResult InsertDepartmentUnit(AuthenticationData authenticationData, DepartmentUnitTemp departmentUnitTemp) => Insert("DepartmentUnit", departmentUnitTemp.DepartmentUnitId, departmentUnitTemp);
        public OperationResult UpdateDepartmentUnit(AuthenticationData authenticationData, DepartmentUnitTemp departmentUnitTemp) => Update("DepartmentUnit", departmentUnitTemp.DepartmentUnitId, departmentUnitTemp);
        public OperationResult DeleteDepartmentUnit(AuthenticationData authenticationData, DepartmentUnitTemp departmentUnitTemp) => Delete("DepartmentUnit", departmentUnitTemp.DepartmentUnitId);

        public OperationResult InsertPersonel(AuthenticationData authenticationData, PersonelTemp personelTemp) => Insert("Personel", personelTemp.PersonelId, personelTemp);
        public OperationResult UpdatePersonel(AuthenticationData authenticationData, PersonelTemp personelTemp) => Update("Personel", personelTemp.PersonelId, personelTemp);
        public OperationResult DeletePersonel(AuthenticationData authenticationData, PersonelTemp personelTemp) => Delete("Personel", personelTemp.PersonelId);
    }
}
