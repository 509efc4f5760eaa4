/*
 * Defines the data the SH SOAP service exchanges. DataContractSerializer writes only [DataMember]
 * properties and names each element after its property, so a rename changes the wire format. The
 * Temp classes implement IDTO so they can be the target DTOs of ITransformer. Every call pairs one
 * of them with AuthenticationData.
 */
using System.Runtime.Serialization;
using IntegrationService.Model;

namespace SafetyHealthIntegration
{
    /// <summary>
    /// Sent as the first argument of every operation of IHrIntegrationService.
    /// </summary>
    [DataContract]
    public class AuthenticationData
    {
        [DataMember] public string UserName { get; set; }
        [DataMember] public string Password { get; set; }
    }

    /// <summary>
    /// Has no [DataContract] or [EnumMember], so members are serialized by name; renaming SUCCESS
    /// or ERROR changes what is sent and accepted.
    /// </summary>
    public enum OperationResultType
    {
        SUCCESS,
        ERROR
    }

    /// <summary>
    /// Answer of every write; AffectedRecordId is the SH id of the record an insert created.
    /// </summary>
    [DataContract]
    public class OperationResult
    {
        [DataMember] public OperationResultType ResultType { get; set; }
        [DataMember] public string ResultText { get; set; }
        [DataMember] public string ResultCode { get; set; }
        /// <summary>
        /// A string here, while IHRDTO.ISGGuid is Guid?, so the value needs parsing before it can
        /// be stored there.
        /// </summary>
        [DataMember] public string AffectedRecordId { get; set; }
    }

    /// <summary>
    /// Returned only by GetLocation; EntityDto carries the location found, besides the usual result
    /// fields.
    /// </summary>
    [DataContract]
    public class LocationOperationResult : OperationResult
    {
        [DataMember] public LocationTemp EntityDto { get; set; }
    }

    /// <summary>
    /// Has the same property names as CompanyEntity except ISGGuid, so a name-matched copy from
    /// CompanyEntity can fill every member.
    /// </summary>
    [DataContract]
    public class CompanyTemp : IDTO
    {
        [DataMember] public string CompanyId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Code { get; set; }
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public bool IsPHSU { get; set; }
    }

    [DataContract]
    public class LocationTemp : IDTO
    {
        [DataMember] public string LocationId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string CompanyId { get; set; }
        [DataMember] public string CompanyName { get; set; }
        /// <summary>
        /// An int, so a missing element arrives as 0, not null.
        /// </summary>
        [DataMember] public int DangerClass { get; set; }
        /// <summary>
        /// The wire name is the property name as spelled; changing the spelling breaks matching
        /// with the service.
        /// </summary>
        [DataMember] public bool IsSubContructor { get; set; }
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public string Code { get; set; }
        [DataMember] public string WebSite { get; set; }
        [DataMember] public string TelephoneNo { get; set; }
        [DataMember] public string Fax { get; set; }
        [DataMember] public string TaxOffice { get; set; }
        [DataMember] public string SocialSecurityNo { get; set; }
        [DataMember] public string Address { get; set; }
        [DataMember] public string TaxNumber { get; set; }
        [DataMember] public string MailAddress { get; set; }
    }

    /// <summary>
    /// Has the same names as ProfessionEntity except ISGGuid.
    /// </summary>
    [DataContract]
    public class PersonelJobTemp : IDTO
    {
        [DataMember] public string PersonelJobId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public bool IsActive { get; set; }
    }

    [DataContract]
    public class PersonelTitleTemp : IDTO
    {
        [DataMember] public string PersonelTitleId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string CompanyId { get; set; }
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public string Explanation { get; set; }
        [DataMember] public string Code { get; set; }
    }

    /// <summary>
    /// IsEHSDepartment is a bool, so it arrives as false when its element is missing.
    /// </summary>
    [DataContract]
    public class DepartmentTemp : IDTO
    {
        [DataMember] public string DepartmentId { get; set; }
        [DataMember] public string CompanyId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public bool IsEHSDepartment { get; set; }
        [DataMember] public string Code { get; set; }
        [DataMember] public bool IsActive { get; set; }
    }

    /// <summary>
    /// Has the same shape as DepartmentTemp, with IsEHSUnit in place of IsEHSDepartment.
    /// </summary>
    [DataContract]
    public class DepartmentUnitTemp : IDTO
    {
        [DataMember] public string DepartmentUnitId { get; set; }
        [DataMember] public string CompanyId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public bool IsEHSUnit { get; set; }
        [DataMember] public string Code { get; set; }
        [DataMember] public bool IsActive { get; set; }
    }

    /// <summary>
    /// Dates travel as dd.MM.yyy strings (DateUtils).
    /// </summary>
    [DataContract]
    public class PersonelTemp : IDTO
    {
        [DataMember] public string PersonelId { get; set; }
        [DataMember] public string CompanyId { get; set; }
        [DataMember] public string LocationId { get; set; }
        [DataMember] public string SsLocationId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string MiddleName { get; set; }
        [DataMember] public string LastName { get; set; }
        [DataMember] public string IdentityNo { get; set; }
        [DataMember] public string RegistryNo { get; set; }
        [DataMember] public string Code { get; set; }
        /// <summary>
        /// Department, unit, job and title each travel as both an id and a name.
        /// </summary>
        [DataMember] public string DepartmentId { get; set; }
        [DataMember] public string DepartmentName { get; set; }
        [DataMember] public string DepartmentUnitId { get; set; }
        [DataMember] public string DepartmentUnitName { get; set; }
        [DataMember] public string PersonelJobId { get; set; }
        [DataMember] public string PersonelJobName { get; set; }
        [DataMember] public string PersonelTitleId { get; set; }
        [DataMember] public string PersonelTitleName { get; set; }
        [DataMember] public string BirthDate { get; set; }
        [DataMember] public string BirthPlace { get; set; }
        [DataMember] public string Sex { get; set; }
        [DataMember] public string CivilStatus { get; set; }
        [DataMember] public string BloodGroup { get; set; }
        [DataMember] public string EducationStatus { get; set; }
        [DataMember] public string RecruitmentDate { get; set; }
        [DataMember] public string ReleaseDate { get; set; }
        [DataMember] public string MobilePhoneNo { get; set; }
        [DataMember] public string OfficePhoneNo { get; set; }
        [DataMember] public string HomePhoneNo { get; set; }
        [DataMember] public string Email { get; set; }
        [DataMember] public string Address { get; set; }
        [DataMember] public string PersonalEmail { get; set; }
        /// <summary>
        /// The only member of PersonelTemp that is not a string.
        /// </summary>
        [DataMember] public bool IsActive { get; set; }
    }
}
