/*
 * Forwards department records to the remote HR integration service. Insert, Update and Delete each
 * call GetAuthenticationData afresh and send the credentials with the DepartmentTemp to the
 * matching client method. They return the service's reply unchanged as an object. Any exception is
 * first logged with its message, two levels of inner messages and the stack trace, then thrown
 * again to the caller.
 */
using SafetyHealthIntegration;
using System;
using System.Collections.Generic;
using IntegrationService.Util;

namespace IntegrationService.Service.WSDLService
{
    public class DepartmentSHService : IService<DepartmentTemp>
    {
        /// <summary>
        /// Created in the constructor, this client serves every Insert, Update and Delete made
        /// through this instance.
        /// </summary>
        HrIntegrationServiceClient _hrIntegrationService;
        public DepartmentSHService()
        {
            _hrIntegrationService = new HrIntegrationServiceClient();
        }
        public SafetyHealthIntegration.DepartmentTemp Get(object id)
        {
            return null;
        }

        public object Insert(SafetyHealthIntegration.DepartmentTemp departmentTemp)
        {
            try
            {
                return _hrIntegrationService.InsertDepartment(IntegrationUtils.GetAuthenticationData(), departmentTemp);
            }
            catch (Exception ex)
            {
                // If InnerException or its own inner exception is null, the ?. operators yield
                // null, which string concatenation turns into an empty segment instead of failing.
                LogoLogger.Log("DepartmentSHService - ISG webservice error on Insert: message: " + ex.Message + " \n" + " Inner exception:  " + ex.InnerException?.Message + " \n" + " Inner Inner exception:  " + ex.InnerException?.InnerException?.Message + " \n" + " Stack Trace Logo: " + ex.StackTrace);
                throw ex;
            }
        }

        public object Update(SafetyHealthIntegration.DepartmentTemp departmentTemp)
        {
            try
            {
                return _hrIntegrationService.UpdateDepartment(IntegrationUtils.GetAuthenticationData(), departmentTemp);
            }
            catch (Exception ex)
            {
                LogoLogger.Log("DepartmentSHService - ISG webservice error on Update: message: " + ex.Message + " \n" + " Inner exception:  " + ex.InnerException?.Message + " \n" + " Inner Inner exception:  " + ex.InnerException?.InnerException?.Message + " \n" + " Stack Trace Logo: " + ex.StackTrace);
                throw ex;
            }
        }
        public object Delete(SafetyHealthIntegration.DepartmentTemp departmentTemp)
        {
            try
            {
                return _hrIntegrationService.DeleteDepartment(IntegrationUtils.GetAuthenticationData(), departmentTemp);
            }
            catch (Exception ex)
            {
                LogoLogger.Log("DepartmentSHService - ISG webservice error on Delete: message: " + ex.Message + " \n" + " Inner exception:  " + ex.InnerException?.Message + " \n" + " Inner Inner exception:  " + ex.InnerException?.InnerException?.Message + " \n" + " Stack Trace Logo: " + ex.StackTrace);
                throw ex;
            }
        }
    }
}
