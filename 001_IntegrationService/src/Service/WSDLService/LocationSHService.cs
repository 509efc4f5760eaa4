/*
 * Sends location changes to the remote HR integration web service. Insert, Update and Delete each
 * wrap the matching client operation and pass authentication data from IntegrationUtils with every
 * request. A failure is logged with its message, up to two levels of inner exception messages and
 * the stack trace, then thrown again so the caller still sees it.
 */
using IntegrationService.Service.Interceptor;
using System;
using IntegrationService.Util;
using SafetyHealthIntegration;

namespace IntegrationService.Service.WSDLService
{
    public class LocationSHService : IService<LocationTemp>
    {
        private HrIntegrationServiceClient _hrIntegrationService;

        public LocationSHService()
        {
            // Each service instance holds one client, and every call made through this object uses
            // it.
            _hrIntegrationService = new HrIntegrationServiceClient();
        }

        public LocationTemp Get(object id)
        {
            return null;
        }

        public object Insert(LocationTemp locationTemp)
        {
            try
            {
                // The remote result is returned as object, and callers must cast it to the
                // client's response type.
                return _hrIntegrationService.InsertLocation(IntegrationUtils.GetAuthenticationData(), locationTemp);
            }
            catch (Exception e)
            {
                // Null-conditional access keeps the log text buildable when there is no inner
                // exception. Those parts then concatenate as empty text.
                LogoLogger.Log("LocationSHService - ISG webservice error on Insert: message: " + e.Message + " \n Inner exception:  " + e.InnerException?.Message + " \n Inner Inner exception:  " + e.InnerException?.InnerException?.Message + " \n Stack Trace Logo: " + e.StackTrace);
                // Throwing again after logging lets the caller's own handling still react to the
                // failure.
                throw e;
            }
        }

        public object Update(LocationTemp locationTemp)
        {
            try
            {
                // First reads the current remote location by LocationId and CompanyId, so the
                // update can carry the danger class already stored there.
                var tempLocation = _hrIntegrationService.GetLocation(IntegrationUtils.GetAuthenticationData(),
                    locationTemp.LocationId, locationTemp.CompanyId);
                // Overwrites the outgoing danger class with the remote value, so whatever the
                // caller set is not sent. If GetLocation yields no EntityDto, this throws and
                // lands in the catch below.
                locationTemp.DangerClass = tempLocation.EntityDto.DangerClass;
                return _hrIntegrationService.UpdateLocation(IntegrationUtils.GetAuthenticationData(), locationTemp);
            }
            catch (Exception e)
            {
                LogoLogger.Log("LocationSHService - ISG webservice error on Update: message: " + e.Message + " \n Inner exception:  " + e.InnerException?.Message + " \n Inner Inner exception:  " + e.InnerException?.InnerException?.Message + " \n Stack Trace Logo: " + e.StackTrace);
                throw e;
            }
        }

        public object Delete(LocationTemp locationTemp)
        {
            try
            {
                return _hrIntegrationService.DeleteLocation(IntegrationUtils.GetAuthenticationData(), locationTemp);
            }
            catch (Exception e)
            {
                LogoLogger.Log("LocationSHService - ISG webservice error on Delete: message: " + e.Message + " \n Inner exception:  " + e.InnerException?.Message + " \n Inner Inner exception:  " + e.InnerException?.InnerException?.Message + " \n Stack Trace Logo: " + e.StackTrace);
                throw e;
            }
        }
    }
}
