/*
 * Sends employee records, as PersonelTemp, to the remote HR integration service. Insert, Update
 * and Delete each obtain authentication data per call and hand it, with the record, to the
 * matching client operation, returning the reply as an object. Failures are logged with message,
 * inner messages and stack trace, then rethrown so the caller's flow stops.
 */
using SafetyHealthIntegration;
using System;
using System.Collections.Generic;
using IntegrationService.Util;

namespace IntegrationService.Service.WSDLService
{
    public class EmployeeSHService : IService<PersonelTemp>
    {
        /// <summary>
        /// Constructed once per EmployeeSHService and reused by all of its calls.
        /// </summary>
        HrIntegrationServiceClient _hrIntegrationService;
        public EmployeeSHService()
        {
            _hrIntegrationService = new HrIntegrationServiceClient();
        }
        public SafetyHealthIntegration.PersonelTemp Get(object id)
        {
            return null;
        }

        public object Insert(SafetyHealthIntegration.PersonelTemp personelTemp)
        {
            try
            {
                return _hrIntegrationService.InsertPersonel(IntegrationUtils.GetAuthenticationData(), personelTemp);
            }
            catch (Exception ex)
            {
                LogoLogger.Log("EmployeeSHService - ISG webservice error on Insert: message: " + ex.Message + " \n" + " Inner exception:  " + ex.InnerException?.Message + " \n" + " Inner Inner exception:  " + ex.InnerException?.InnerException?.Message + " \n" + " Stack Trace Logo: " + ex.StackTrace);
                throw ex;
            }
        }

        public object Update(SafetyHealthIntegration.PersonelTemp personelTemp)
        {
            try
            {
                return _hrIntegrationService.UpdatePersonel(IntegrationUtils.GetAuthenticationData(), personelTemp);

            }
            catch (Exception ex)
            {
                // Unlike the other operations, this log text keeps the message and inner messages
                // on one line and puts a line break only before the stack trace.
                LogoLogger.Log("EmployeeSHService - ISG webservice error on Update: message: " + ex.Message + " Inner exception:  " + ex.InnerException?.Message + " Inner Inner exception:  " + ex.InnerException?.InnerException?.Message + " Stack Trace Logo: \n" + ex.StackTrace);
                throw ex;
            }
        }
        public object Delete(SafetyHealthIntegration.PersonelTemp personelTemp)
        {
            try
            {
                return _hrIntegrationService.DeletePersonel(IntegrationUtils.GetAuthenticationData(), personelTemp);
            }
            catch (Exception ex)
            {
                LogoLogger.Log("EmployeeSHService - ISG webservice error on Delete: message: " + ex.Message + " \n" + " Inner exception:  " + ex.InnerException?.Message + " \n" + " Inner Inner exception:  " + ex.InnerException?.InnerException?.Message + " \n" + " Stack Trace Logo: " + ex.StackTrace);
                throw ex;
            }
        }
    }
}
