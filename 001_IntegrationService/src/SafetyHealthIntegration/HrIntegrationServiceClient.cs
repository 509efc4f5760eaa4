/*
 * Declares the SH HR SOAP contract and a client that forwards each call to the WCF channel. A
 * caller builds HrIntegrationServiceClient, passes AuthenticationData and one Temp record, and
 * gets back an OperationResult, or a LocationOperationResult from GetLocation. The constructor
 * adds IntegrationServiceBehaviour to the endpoint before any call is made, so every message
 * passes through it. No method adds logic of its own: results, faults and timeouts come straight
 * from ClientBase's channel.
 */
using System.ServiceModel;
using IntegrationService.Service;

namespace SafetyHealthIntegration
{
    /// <summary>
    /// Client side of the safety-and-health HR integration SOAP service. The address comes from
    /// the system.serviceModel/client endpoint of the exe's config.
    /// </summary>
    [ServiceContract(ConfigurationName = "SafetyHealthIntegration.IHrIntegrationService")]
    public interface IHrIntegrationService
    {
        /// <summary>
        /// No Action or namespace is set, so WCF derives each SOAP action from the default
        /// tempuri.org namespace, the contract name and the method name. Renaming a method or a
        /// parameter changes the message the service receives.
        /// </summary>
        [OperationContract]
        OperationResult InsertCompany(AuthenticationData authenticationData, CompanyTemp companyTemp);

        [OperationContract]
        OperationResult UpdateCompany(AuthenticationData authenticationData, CompanyTemp companyTemp);

        [OperationContract]
        OperationResult DeleteCompany(AuthenticationData authenticationData, CompanyTemp companyTemp);

        /// <summary>
        /// Location operations, like all the others, send the whole Temp record, even for a delete.
        /// </summary>
        [OperationContract]
        OperationResult InsertLocation(AuthenticationData authenticationData, LocationTemp locationTemp);

        [OperationContract]
        OperationResult UpdateLocation(AuthenticationData authenticationData, LocationTemp locationTemp);

        [OperationContract]
        OperationResult DeleteLocation(AuthenticationData authenticationData, LocationTemp locationTemp);

        /// <summary>
        /// The only read operation; it looks up a location by a location id and a company id given
        /// as strings, not by a Temp record.
        /// </summary>
        [OperationContract]
        LocationOperationResult GetLocation(AuthenticationData authenticationData, string locationId, string companyId);

        [OperationContract]
        OperationResult InsertPersonelJob(AuthenticationData authenticationData, PersonelJobTemp personelJobTemp);

        [OperationContract]
        OperationResult UpdatePersonelJob(AuthenticationData authenticationData, PersonelJobTemp personelJobTemp);

        [OperationContract]
        OperationResult DeletePersonelJob(AuthenticationData authenticationData, PersonelJobTemp personelJobTemp);

        [OperationContract]
        OperationResult InsertPersonelTitle(AuthenticationData authenticationData, PersonelTitleTemp personelTitleTemp);

        [OperationContract]
        OperationResult UpdatePersonelTitle(AuthenticationData authenticationData, PersonelTitleTemp personelTitleTemp);

        [OperationContract]
        OperationResult DeletePersonelTitle(AuthenticationData authenticationData, PersonelTitleTemp personelTitleTemp);

        [OperationContract]
        OperationResult InsertDepartment(AuthenticationData authenticationData, DepartmentTemp departmentTemp);

        [OperationContract]
        OperationResult UpdateDepartment(AuthenticationData authenticationData, DepartmentTemp departmentTemp);

        [OperationContract]
        OperationResult DeleteDepartment(AuthenticationData authenticationData, DepartmentTemp departmentTemp);

        [OperationContract]
        OperationResult InsertDepartmentUnit(AuthenticationData authenticationData, DepartmentUnitTemp departmentUnitTemp);

        [OperationContract]
        OperationResult UpdateDepartmentUnit(AuthenticationData authenticationData, DepartmentUnitTemp departmentUnitTemp);

        [OperationContract]
        OperationResult DeleteDepartmentUnit(AuthenticationData authenticationData, DepartmentUnitTemp departmentUnitTemp);

        /// <summary>
        /// PersonelTemp refers to its department, unit, job and title by id, the same kind of ids
        /// the Temp records above carry.
        /// </summary>
        [OperationContract]
        OperationResult InsertPersonel(AuthenticationData authenticationData, PersonelTemp personelTemp);

        [OperationContract]
        OperationResult UpdatePersonel(AuthenticationData authenticationData, PersonelTemp personelTemp);

        [OperationContract]
        OperationResult DeletePersonel(AuthenticationData authenticationData, PersonelTemp personelTemp);
    }

    public partial class HrIntegrationServiceClient : ClientBase<IHrIntegrationService>, IHrIntegrationService
    {
        /// <summary>
        /// The SH services create the client this way; the change-history inspector is joined here
        /// so that every call fills the request and reply XML of Manager.TransformChangeHistoryDto.
        /// </summary>
        public HrIntegrationServiceClient()
        {
            // Endpoint behaviours are applied when the channel factory opens on the first call, so
            // this must be added before any operation is invoked.
            Endpoint.EndpointBehaviors.Add(new IntegrationServiceBehaviour());
        }

        /// <summary>
        /// Each method hands its arguments to Channel unchanged; a SOAP fault surfaces as an
        /// exception, not as an ERROR result.
        /// </summary>
        public OperationResult InsertCompany(AuthenticationData authenticationData, CompanyTemp companyTemp)
        {
            // Channel is created on first use from the configured endpoint and reused by later
            // calls on the same client.
            return Channel.InsertCompany(authenticationData, companyTemp);
        }

        public OperationResult UpdateCompany(AuthenticationData authenticationData, CompanyTemp companyTemp)
        {
            return Channel.UpdateCompany(authenticationData, companyTemp);
        }

        /// <summary>
        /// Passes the full CompanyTemp; the service decides which of its fields identify the record
        /// to delete.
        /// </summary>
        public OperationResult DeleteCompany(AuthenticationData authenticationData, CompanyTemp companyTemp)
        {
            return Channel.DeleteCompany(authenticationData, companyTemp);
        }

        public OperationResult InsertLocation(AuthenticationData authenticationData, LocationTemp locationTemp)
        {
            // After a communication failure the channel is faulted and later calls through this
            // client throw, so a new client is needed.
            return Channel.InsertLocation(authenticationData, locationTemp);
        }

        public OperationResult UpdateLocation(AuthenticationData authenticationData, LocationTemp locationTemp)
        {
            return Channel.UpdateLocation(authenticationData, locationTemp);
        }

        public OperationResult DeleteLocation(AuthenticationData authenticationData, LocationTemp locationTemp)
        {
            return Channel.DeleteLocation(authenticationData, locationTemp);
        }

        public LocationOperationResult GetLocation(AuthenticationData authenticationData, string locationId, string companyId)
        {
            return Channel.GetLocation(authenticationData, locationId, companyId);
        }

        public OperationResult InsertPersonelJob(AuthenticationData authenticationData, PersonelJobTemp personelJobTemp)
        {
            // The job, title, department and unit calls follow the same forwarding pattern, each
            // with its own Temp type.
            return Channel.InsertPersonelJob(authenticationData, personelJobTemp);
        }

        public OperationResult UpdatePersonelJob(AuthenticationData authenticationData, PersonelJobTemp personelJobTemp)
        {
            return Channel.UpdatePersonelJob(authenticationData, personelJobTemp);
        }

        public OperationResult DeletePersonelJob(AuthenticationData authenticationData, PersonelJobTemp personelJobTemp)
        {
            return Channel.DeletePersonelJob(authenticationData, personelJobTemp);
        }

        public OperationResult InsertPersonelTitle(AuthenticationData authenticationData, PersonelTitleTemp personelTitleTemp)
        {
            return Channel.InsertPersonelTitle(authenticationData, personelTitleTemp);
        }

        public OperationResult UpdatePersonelTitle(AuthenticationData authenticationData, PersonelTitleTemp personelTitleTemp)
        {
            return Channel.UpdatePersonelTitle(authenticationData, personelTitleTemp);
        }

        public OperationResult DeletePersonelTitle(AuthenticationData authenticationData, PersonelTitleTemp personelTitleTemp)
        {
            return Channel.DeletePersonelTitle(authenticationData, personelTitleTemp);
        }

        public OperationResult InsertDepartment(AuthenticationData authenticationData, DepartmentTemp departmentTemp)
        {
            // The call is synchronous: the calling thread waits for the reply or for the binding's
            // timeout.
            return Channel.InsertDepartment(authenticationData, departmentTemp);
        }

        public OperationResult UpdateDepartment(AuthenticationData authenticationData, DepartmentTemp departmentTemp)
        {
            return Channel.UpdateDepartment(authenticationData, departmentTemp);
        }

        public OperationResult DeleteDepartment(AuthenticationData authenticationData, DepartmentTemp departmentTemp)
        {
            return Channel.DeleteDepartment(authenticationData, departmentTemp);
        }

        public OperationResult InsertDepartmentUnit(AuthenticationData authenticationData, DepartmentUnitTemp departmentUnitTemp)
        {
            return Channel.InsertDepartmentUnit(authenticationData, departmentUnitTemp);
        }

        public OperationResult UpdateDepartmentUnit(AuthenticationData authenticationData, DepartmentUnitTemp departmentUnitTemp)
        {
            return Channel.UpdateDepartmentUnit(authenticationData, departmentUnitTemp);
        }

        public OperationResult DeleteDepartmentUnit(AuthenticationData authenticationData, DepartmentUnitTemp departmentUnitTemp)
        {
            return Channel.DeleteDepartmentUnit(authenticationData, departmentUnitTemp);
        }

        public OperationResult InsertPersonel(AuthenticationData authenticationData, PersonelTemp personelTemp)
        {
            return Channel.InsertPersonel(authenticationData, personelTemp);
        }

        public OperationResult UpdatePersonel(AuthenticationData authenticationData, PersonelTemp personelTemp)
        {
            return Channel.UpdatePersonel(authenticationData, personelTemp);
        }

        public OperationResult DeletePersonel(AuthenticationData authenticationData, PersonelTemp personelTemp)
        {
            // Adding an operation needs both a declaration in IHrIntegrationService and a
            // forwarding method here.
            return Channel.DeletePersonel(authenticationData, personelTemp);
        }
    }
}
