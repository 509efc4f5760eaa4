/*
 * Pushes department-unit records to the HR integration SOAP client. Every write operation pairs a
 * fresh result of IntegrationUtils.GetAuthenticationData with the DepartmentUnitTemp it receives
 * and returns the remote reply as an object. The shared catch pattern writes the exception
 * message, the first two inner-exception messages and the stack trace to LogoLogger before
 * rethrowing. Nothing is swallowed.
 */
using SafetyHealthIntegration;
using System;
using System.Collections.Generic;
using IntegrationService.Util;

namespace IntegrationService.Service.WSDLService
{
    public class DepartmentUnitSHService : IService<DepartmentUnitTemp>
    {
        /// <summary>
        /// A single generated client is built per service instance and shared by its three write
        /// operations.
        /// </summary>
        HrIntegrationServiceClient _hrIntegrationService;
        public DepartmentUnitSHService()
        {
            _hrIntegrationService = new HrIntegrationServiceClient();
        }
        public SafetyHealthIntegration.DepartmentUnitTemp Get(object id)
        {
            return null;
        }

        public object Insert(SafetyHealthIntegration.DepartmentUnitTemp departmentunitTemp)
        {
            try
            {
                return _hrIntegrationService.InsertDepartmentUnit(IntegrationUtils.GetAuthenticationData(), departmentunitTemp);
            }
            catch (Exception ex)
            {
                // Each part of the log text sits on its own line. Missing inner exceptions appear
                // as empty text because the ?. chain yields null, which concatenation treats as
                // empty.
                LogoLogger.Log("DepartmentUnitSHService - ISG webservice error on Insert: message: " + ex.Message + " \n" + " Inner exception:  " + ex.InnerException?.Message + " \n" + " Inner Inner exception:  " + ex.InnerException?.InnerException?.Message + " \n" + " Stack Trace Logo: " + ex.StackTrace);
                throw ex;
            }
        }

        public object Update(SafetyHealthIntegration.DepartmentUnitTemp departmentunitTemp)
        {
            try
            {
                // The argument is passed through unchanged; unlike the company Insert, no fields
                // are adjusted before sending.
                return _hrIntegrationService.UpdateDepartmentUnit(IntegrationUtils.GetAuthenticationData(), departmentunitTemp);

            }
            catch (Exception ex)
            {
                LogoLogger.Log("DepartmentUnitSHService - ISG webservice error on Update: message: " + ex.Message + " \n" + " Inner exception:  " + ex.InnerException?.Message + " \n" + " Inner Inner exception:  " + ex.InnerException?.InnerException?.Message + " \n" + " Stack Trace Logo: " + ex.StackTrace);
                throw ex;
            }
        }
        public object Delete(SafetyHealthIntegration.DepartmentUnitTemp departmentunitTemp)
        {
            try
            {
                return _hrIntegrationService.DeleteDepartmentUnit(IntegrationUtils.GetAuthenticationData(), departmentunitTemp);
            }
            catch (Exception ex)
            {
                LogoLogger.Log("DepartmentUnitSHService - ISG webservice error on Delete: message: " + ex.Message + " \n" + " Inner exception:  " + ex.InnerException?.Message + " \n" + " Inner Inner exception:  " + ex.InnerException?.InnerException?.Message + " \n" + " Stack Trace Logo: " + ex.StackTrace);
                throw ex;
            }
        }
    }
}
