/*
 * Converts an HR location DTO into a LocationTemp for the safety-and-health service by direct
 * property copies. Two fields change names on the way: Telephone becomes TelephoneNo and
 * SocialSecurityNumber becomes SocialSecurityNo. No values are converted or checked, so nulls and
 * empty strings pass through as they are.
 */
using IntegrationService.Model.HR;
using PostSharp.Patterns.Diagnostics;
using SafetyHealthIntegration;

namespace IntegrationService.Transformer
{
    [Log(AttributeExclude = true)]
    public class LocationTransformer : ITransformer<LocationHRDTO, LocationTemp>
    {
        /// <summary>
        /// Logging is excluded for the class as a whole; this attribute re-enables PostSharp
        /// tracing only for HRToSH.
        /// </summary>
        [Log]
        public LocationTemp HRToSH(LocationHRDTO sourceDto)
        {
            return new LocationTemp()
            {
                LocationId = sourceDto.LocationId,
                Name = sourceDto.Name,
                Title = sourceDto.Title,
                CompanyId = sourceDto.CompanyId,
                CompanyName = sourceDto.CompanyName,
                DangerClass = sourceDto.DangerClass,
                IsSubContructor = sourceDto.IsSubContructor,
                IsActive = sourceDto.IsActive,
                Code = sourceDto.Code,
                WebSite = sourceDto.WebSite,
                TelephoneNo = sourceDto.Telephone,
                Fax = sourceDto.Fax,
                TaxOffice = sourceDto.TaxOffice,
                SocialSecurityNo = sourceDto.SocialSecurityNumber,
                Address = sourceDto.Address,
                TaxNumber = sourceDto.TaxNumber,
                MailAddress = sourceDto.MailAddress
            };
        }
    }
}
