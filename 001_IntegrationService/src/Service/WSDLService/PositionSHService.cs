/*
 * Sends position title changes to the remote HR integration web service. Insert, Update and Delete
 * each forward the PersonelTitleTemp to the matching client operation, along with authentication
 * data from IntegrationUtils. On failure the error message, up to two inner exception messages and
 * the stack trace are logged, and the exception is thrown again to the caller.
 */
using IntegrationService.Service.Interceptor;
using IntegrationService.Util;
using System;
using SafetyHealthIntegration;

namespace IntegrationService.Service.WSDLService
{
    public class PositionSHService : IService<PersonelTitleTemp>
    {
        private HrIntegrationServiceClient _hrIntegrationService;

        public PositionSHService()
        {
            // One client per service instance serves all three operations.
            _hrIntegrationService = new HrIntegrationServiceClient();
        }

        public PersonelTitleTemp Get(object id)
        {
            return null;
        }

        public object Insert(PersonelTitleTemp personeltitleTemp)
        {

            try
            {
                // The service's response is returned as object, so the caller has to know its
                // concrete type.
                return _hrIntegrationService.InsertPersonelTitle(IntegrationUtils.GetAuthenticationData(), personeltitleTemp);
            }
            catch (Exception e)
            {
                // The ?. operators keep the message buildable when no inner exception exists; the
                // missing parts appear as empty text.
                LogoLogger.Log("PositionSHService - ISG webservice error on Insert: message: " + e.Message + " \n Inner exception:  " + e.InnerException?.Message + " \n Inner Inner exception:  " + e.InnerException?.InnerException?.Message + " \n Stack Trace Logo: " + e.StackTrace);
                // Throwing again after logging means a failed remote call still stops the caller's
                // flow.
                throw e;
            }
        }

        public object Update(PersonelTitleTemp personeltitleTemp)
        {
            try
            {
                // Unlike LocationSHService.Update, this sends the object as given, without first
                // reading the remote record.
                return  _hrIntegrationService.UpdatePersonelTitle(IntegrationUtils.GetAuthenticationData(), personeltitleTemp);
            }
            catch (Exception e)
            {
                LogoLogger.Log("PositionSHService - ISG webservice error on Update: message: " + e.Message + " \n Inner exception:  " + e.InnerException?.Message + " \n Inner Inner exception:  " + e.InnerException?.InnerException?.Message + " \n Stack Trace Logo: " + e.StackTrace);
                throw e;
            }
        }

        public object Delete(PersonelTitleTemp personeltitleTemp)
        {
            try
            {
                return _hrIntegrationService.DeletePersonelTitle(IntegrationUtils.GetAuthenticationData(), personeltitleTemp);
            }
            catch (Exception e)
            {
                LogoLogger.Log("PositionSHService - ISG webservice error on Delete: message: " + e.Message + " \n Inner exception:  " + e.InnerException?.Message + " \n Inner Inner exception:  " + e.InnerException?.InnerException?.Message + " \n Stack Trace Logo: " + e.StackTrace);
                throw e;
            }
        }
    }
}
