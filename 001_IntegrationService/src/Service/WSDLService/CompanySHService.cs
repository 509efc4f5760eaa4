/*
 * Sends company records to the remote HR integration SOAP service. Each write method fetches
 * authentication data from IntegrationUtils.GetAuthenticationData for that call and passes it with
 * the CompanyTemp to the matching client operation. It returns the reply as a plain object. If the
 * call fails, the method logs the exception message, up to two levels of inner-exception messages
 * and the stack trace through LogoLogger, then rethrows. Callers therefore still see every
 * failure.
 */
using SafetyHealthIntegration;
using System;
using System.Collections.Generic;
using IntegrationService.Util;

namespace IntegrationService.Service.WSDLService
{
    public class CompanySHService : IService<CompanyTemp>
    {
        /// <summary>
        /// One generated client is created per service instance in the constructor and reused by
        /// every call that instance makes.
        /// </summary>
        HrIntegrationServiceClient _hrIntegrationService;
        public CompanySHService()
        {
            _hrIntegrationService = new HrIntegrationServiceClient();
        }
        public object Delete(SafetyHealthIntegration.CompanyTemp companyTemp)
        {
            try
            {
                return _hrIntegrationService.DeleteCompany(IntegrationUtils.GetAuthenticationData(), companyTemp);
            }
            catch (Exception ex)
            {
                // The null-conditional chain keeps logging from throwing when there is no inner
                // exception; a missing level concatenates as an empty string.
                LogoLogger.Log("CompanySHService - ISG webservice error on Delete: message: " + ex.Message + " \n" + " Inner exception:  " + ex.InnerException?.Message + " \n" + " Inner Inner exception:  " + ex.InnerException?.InnerException?.Message + " \n" + " Stack Trace Logo: " + ex.StackTrace);
                throw ex;
            }
        }


        public SafetyHealthIntegration.CompanyTemp Get(object id)
        {
            return null;
        }

        public object Insert(SafetyHealthIntegration.CompanyTemp companyTemp)
        {
            try
            {
                // This writes to the caller's object before sending, so every inserted company
                // goes out with IsPHSU false whatever the caller set. The caller also sees the
                // changed value afterwards.
                companyTemp.IsPHSU = false;
                return _hrIntegrationService.InsertCompany(IntegrationUtils.GetAuthenticationData(), companyTemp);
            }
            catch (Exception ex)
            {
                LogoLogger.Log("CompanySHService - ISG webservice error on Insert: message: " + ex.Message + " \n" + " Inner exception:  " + ex.InnerException?.Message + " \n" + " Inner Inner exception:  " + ex.InnerException?.InnerException?.Message + " \n" + " Stack Trace Logo: " + ex.StackTrace);
                throw ex;
            }
        }

        public object Update(SafetyHealthIntegration.CompanyTemp companyTemp)
        {
            try
            {
                return _hrIntegrationService.UpdateCompany(IntegrationUtils.GetAuthenticationData(), companyTemp);
            }
            catch (Exception ex)
            {
                LogoLogger.Log("CompanySHService - ISG webservice error on Update: message: " + ex.Message + " \n" + " Inner exception:  " + ex.InnerException?.Message + " \n" + " Inner Inner exception:  " + ex.InnerException?.InnerException?.Message + " \n" + " Stack Trace Logo: " + ex.StackTrace);
                throw ex;
            }
        }

        private CompanyTemp UpdateGenericValuesForInsert(CompanyTemp dto)
        {
            return dto;
        }
    }
}
