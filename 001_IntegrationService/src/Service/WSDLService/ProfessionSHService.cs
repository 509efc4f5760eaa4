/*
 * Sends profession (job) changes to the remote HR integration web service. Insert, Update and
 * Delete each pass the PersonelJobTemp to the matching client operation, together with
 * authentication data from IntegrationUtils. Errors are logged with the message, the first two
 * inner exception messages and the stack trace, then thrown again so the caller sees them.
 */
using IntegrationService.Service.Interceptor;
using System;
using IntegrationService.Util;
using SafetyHealthIntegration;

namespace IntegrationService.Service.WSDLService
{
    public class ProfessionSHService : IService<PersonelJobTemp>
    {
        private HrIntegrationServiceClient _hrIntegrationService;

        public ProfessionSHService()
        {
            // Each instance keeps one client for all of its remote calls.
            _hrIntegrationService = new HrIntegrationServiceClient();
        }

        public PersonelJobTemp Get(object id)
        {
            return null;
        }

        public object Insert(PersonelJobTemp personelJobTemp)
        {

            try
            {
                // The remote result comes back untyped as object, and callers cast it to the
                // expected response type.
                return _hrIntegrationService.InsertPersonelJob(IntegrationUtils.GetAuthenticationData(), personelJobTemp);
            }
            catch (Exception e)
            {
                // Null-conditional access means a missing inner exception adds empty text instead
                // of causing a second exception while logging.
                LogoLogger.Log("ProfessionSHService - ISG webservice error on Insert: message: " + e.Message + " \n Inner exception:  " + e.InnerException?.Message + " \n Inner Inner exception:  " + e.InnerException?.InnerException?.Message + " \n Stack Trace Logo: " + e.StackTrace);
                // Throwing again keeps the failure visible to whoever called Insert after it has
                // been logged.
                throw e;
            }
        }

        public object Update(PersonelJobTemp personelJobTemp)
        {
            try
            {
                // The update is sent as given, with no prior read of the remote record.
                return _hrIntegrationService.UpdatePersonelJob(IntegrationUtils.GetAuthenticationData(), personelJobTemp);
            }
            catch (Exception e)
            {
                LogoLogger.Log("ProfessionSHService - ISG webservice error on Update: message: " + e.Message + " \n Inner exception:  " + e.InnerException?.Message + " \n Inner Inner exception:  " + e.InnerException?.InnerException?.Message + " \n Stack Trace Logo: " + e.StackTrace);
                throw e;
            }
        }

        public object Delete(PersonelJobTemp personelJobTemp)
        {
            try
            {
                return _hrIntegrationService.DeletePersonelJob(IntegrationUtils.GetAuthenticationData(), personelJobTemp);
            }
            catch (Exception e)
            {
                LogoLogger.Log("ProfessionSHService - ISG webservice error on Delete: message: " + e.Message + " \n Inner exception:  " + e.InnerException?.Message + " \n Inner Inner exception:  " + e.InnerException?.InnerException?.Message + " \n Stack Trace Logo: " + e.StackTrace);
                throw e;
            }
        }
    }
}
