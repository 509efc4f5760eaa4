/*
 * Moves one pending HR change into the safety-health system on each Manage call. Manage reads the
 * next change record, fills the static history record, and asks GetProceed whether to process the
 * change (100), record it as "Without Integration" (404), or just drop it (405). For 100, Extract
 * gets the HR DTO and the change is marked read. Transform converts the DTO, Load passes it to the
 * SH service method named by the operation, and AfterLoad writes history, may write the new SH id
 * back to HR, and deletes the change. Factories, services, transformers and DTOs are all found by
 * reflection from the entity name.
 */
using IntegrationService.Factory;
using IntegrationService.Factory.Service;
using IntegrationService.Factory.Transformer;
using IntegrationService.Model;
using IntegrationService.Model.HR;
using IntegrationService.Service.DBService;
using IntegrationService.Service.WSDLService;
using IntegrationService.Transformer;
using IntegrationService.Util;
using SafetyHealthIntegration;
using System;
using System.Configuration;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace IntegrationService
{
    public class Manager
    {
        /// <summary>
        /// Makes extracting the source and marking the change read happen as one step.
        /// </summary>
        private object _extractLock = new object();
        private List<string> _skipListWithoutIntegration;
        private List<string> _skipListDorlevelPayrollIntegration;

        private TransformChangeService _transformChangeService;
        private TransformChangeHistoryService _transformChangeHistoryService;
        private TransformChangeHistoryTransformer _transformChangeHistoryTransformer;
        /// <summary>
        /// Static and public: Manage overwrites it for each change and AfterLoad reads it, so every
        /// Manager instance shares it.
        /// </summary>
        public static TransformChangeHistoryDTO TransformChangeHistoryDto;

        private Dictionary<string, string> _shDtoNames;

        public Manager()
        {
            _transformChangeService = new TransformChangeService();
            _transformChangeHistoryService = new TransformChangeHistoryService();
            _transformChangeHistoryTransformer = new TransformChangeHistoryTransformer();

            // PayrollMode 0 ve 1 olması durumunda bu listeleri atlar
            _skipListWithoutIntegration = new List<string> { "Profession" };

            // DorlevelPayrollIntegration 1 ve BordroPlusIntegration 0 olması durumunda bu listeleri atlar
            _skipListDorlevelPayrollIntegration = new List<string> { "Position", "Department", "DepartmentUnit" };

            // Maps an entity name to the SH DTO type name put into SHDtoNamespace. An entity
            // missing from this map makes Transform and Load throw KeyNotFoundException.
            _shDtoNames = new Dictionary<string, string>()
            {
                { "Company", "CompanyTemp" },
                { "Location", "LocationTemp" },
                { "Profession", "PersonelJobTemp" },
                { "Position", "PersonelTitleTemp" },
                { "Department", "DepartmentTemp" },
                { "DepartmentUnit", "DepartmentUnitTemp" },
                { "Employee", "PersonelTemp" }
            };
        }

        /// <summary>
        /// Each template becomes an assembly-qualified type name once #entityName# is replaced; for
        /// example, "Company" gives IntegrationService.Factory.Service.CompanyHRDBServiceFactory.
        /// Type.GetType returns null for a name it cannot resolve, and MakeGenericType then throws.
        /// </summary>
        private const string HRServiceFactoryNamespace = "IntegrationService.Factory.Service.#entityName#HRDBServiceFactory, IntegrationService";
        private const string HRServiceNamespace = "IntegrationService.Service.DBService.#entityName#HRDBService, IntegrationService";
        private const string TransformerFactoryNamespace = "IntegrationService.Factory.Transformer.#entityName#TransformerFactory, IntegrationService";

        private const string TransformerNamespace = "IntegrationService.Transformer.#entityName#Transformer, IntegrationService";
        private const string SHServiceFactoryNamespace = "IntegrationService.Factory.Service.#entityName#SHServiceFactory, IntegrationService";
        private const string SHServiceNamespace = "IntegrationService.Service.WSDLService.#entityName#SHService, IntegrationService";

        private const string HRDtoNamespace = "IntegrationService.Model.HR.#entityName#HRDTO, IntegrationService";
        /// <summary>
        /// Filled from _shDtoNames, not from the entity name; for example, "Position" gives
        /// SafetyHealthIntegration.PersonelTitleTemp.
        /// </summary>
        private const string SHDtoNamespace = "SafetyHealthIntegration.#entityName#, IntegrationService";

        public void Manage()
        {
            try
            {
                // takip tablosuna bakılarak kaynak değişiklikleri alınıyor.
                TransformChangeDTO transformChangeDto = _transformChangeService.GetNext();
                try
                {
                    // Built before the proceed check because the 404 branch also saves it.
                    TransformChangeHistoryDto = _transformChangeHistoryTransformer.HRToSH(transformChangeDto);
                    int proceed = GetProceed(transformChangeDto);
                    if (proceed == 100)
                    {
                        IDTO sourceDto;
                        // Extract runs before the read mark. If Extract throws, the change keeps
                        // its earlier ResultCode and falls to the "500" handler below.
                        lock (_extractLock)
                        {
                            // alınan tablo kaydının ilişkisine göre kaynaktan(İK) ilgili nesne alınıyor
                            sourceDto = Extract(transformChangeDto);

                            // alınan değişiklik tablosu işlendikten sonra kaydı sayaç zamanını beklemeden, okundu olarak işaretlekliyoruz.
                            MarkTransformChangeAsRead(transformChangeDto);
                        }

                        // kaynaktan alınan nesne hedef nesneye dönüştürülüyor
                        IDTO targetDto = Transform(sourceDto, transformChangeDto.EntityName);

                        // hedef sisteme operasyon yapılıyor.
                        OperationResult operationResult = Load(transformChangeDto.EntityName, transformChangeDto.OperationType, targetDto);

                        // AfterLoad deletes the change. An exception from Transform or Load skips
                        // this call and leaves the change marked "500".
                        AfterLoad(sourceDto, transformChangeDto, operationResult);
                    }
                    else if (proceed == 404)
                    {
                        // This branch saves a history row before deleting the change, whereas the
                        // 405 branch below deletes without history.
                        TransformChangeHistoryDto.ResultStatus = "Without Integration";
                        TransformChangeHistoryDto.ResultText = "Sisteminiz BordroPlus/DorlevelPersonel entegrasyonunu kullanmadıgi icin bu işlemi gerceklestiremezsiniz.";
                        TransformChangeHistoryDto.ResultCode = "404";
                        _transformChangeHistoryService.Insert(TransformChangeHistoryDto);

                        _transformChangeService.Delete(transformChangeDto.Id);
                    }
                    else if (proceed == 405)
                    {
                        _transformChangeService.Delete(transformChangeDto.Id);
                        LogoLogger.Log("Dorlevel Bordro entegrasyonunda Pozisyon, Departman ve Birim aktarımı yapılmamaktadır.");
                    }
                }
                catch (Exception ex)
                {
                    // Overwrites the "50" read mark. When the failure came through a reflected
                    // Invoke, ex is a TargetInvocationException, so the ?. chain reaches the cause
                    // of the real exception; it adds nothing when either level is null.
                    transformChangeDto.ResultCode = "500";
                    transformChangeDto.ErrorText = ex.Message + ex.InnerException?.InnerException?.Message + "\n" + ex.StackTrace;
                    _transformChangeService.Update(transformChangeDto);
                }
            }
            catch (Exception ex)
            {
                // An empty queue shows up as this LINQ message from GetNext and is not logged. Any
                // other failure is logged, including one thrown by the Update in the inner catch.
                if (ex.Message != "Sequence contains no elements")
                {
                    LogoLogger.Log("Manage()\n" + ex.Message + "\n" + ex.StackTrace);
                }
            }
        }

        private void MarkTransformChangeAsRead(TransformChangeDTO transformChangeDto)
        {
            // "50" is the read mark; it stays on the change if AfterLoad fails before its delete.
            transformChangeDto.ResultCode = "50";

            _transformChangeService.Update(transformChangeDto);
        }

        /// <summary>
        /// Insert and Update read the current HR record, while Delete builds a DTO from the change
        /// itself. Any other OperationType throws, and Manage records that as "500".
        /// </summary>
        public IDTO Extract(TransformChangeDTO transformChangeDto)
        {
            switch (transformChangeDto.OperationType)
            {
                case "Insert":
                case "Update":
                    return GetSourceDtoFromService(transformChangeDto);
                case "Delete":
                    return CreateSourceDtoForDelete(transformChangeDto);
                default:
                    throw new Exception("Invalid Operation Type");
            }
        }

        public IDTO Transform(IDTO sourceDto, string entityName)
        {
            IDTO targetDto;

            // The order must match TransformerFactory's type parameters: factory, transformer, HR
            // DTO, SH DTO. For "Company" these are CompanyTransformerFactory, CompanyTransformer,
            // CompanyHRDTO and CompanyTemp.
            Type[] types = new Type[] {
                Type.GetType(TransformerFactoryNamespace.Replace("#entityName#", entityName)),
                Type.GetType(TransformerNamespace.Replace("#entityName#", entityName)),
                Type.GetType(HRDtoNamespace.Replace("#entityName#", entityName)),
                Type.GetType(SHDtoNamespace.Replace("#entityName#", _shDtoNames[entityName]))
            };

            Type typedFactory = typeof(TransformerFactory<,,,>).MakeGenericType(types);
            object transformerFactory = Activator.CreateInstance(typedFactory);
            object transformer = typedFactory.GetMethod("Create").Invoke(transformerFactory, null);

            // HRToSH is looked up by name on the runtime type of the created transformer.
            // sourceDto must be the matching HR DTO type, or Invoke throws.
            targetDto = (IDTO)transformer.GetType().GetMethod("HRToSH").Invoke(transformer, new object[] { sourceDto });

            return targetDto;
        }

        public OperationResult Load(string entityName, string operationType, IDTO targetDto)
        {
            // Resolved the same way as the HR service in Extract, but with the SH service types
            // and the mapped SH DTO name.
            object service = GetService(
                SHServiceFactoryNamespace.Replace("#entityName#", entityName), 
                SHServiceNamespace.Replace("#entityName#", entityName), 
                SHDtoNamespace.Replace("#entityName#", _shDtoNames[entityName]));

            OperationResult operationResult;
            // The SH service must have a method named exactly like OperationType ("Insert",
            // "Update" or "Delete") that takes the SH DTO and returns OperationResult.
            operationResult = (OperationResult)service.GetType().GetMethod(operationType).Invoke(service, new object[] { targetDto });

            return operationResult;
        }

        public void AfterLoad(IDTO sourceDto, TransformChangeDTO transformChangeDto, OperationResult operationResult)
        {
            try
            {
                // A null result is saved as an empty status, text and code. On a real result, a
                // null ResultCode becomes "0".
                TransformChangeHistoryDto.ResultStatus   = operationResult == null ? "" : operationResult.ResultType.ToString();
                TransformChangeHistoryDto.ResultText     = operationResult == null ? "" : operationResult.ResultText;
                TransformChangeHistoryDto.ResultCode     = operationResult == null ? "" : (operationResult.ResultCode == null ? "0" : operationResult.ResultCode);

                _transformChangeHistoryService.Insert(TransformChangeHistoryDto);

                string bordroPlusIntegration    = ConfigurationManager.AppSettings["BordroPlusIntegration"];
                string payrollMode              = ConfigurationManager.AppSettings["PayrollMode"];
                string dorlevelPayrollIntegration = ConfigurationManager.AppSettings["DorlevelPayrollIntegration"];

                // A null operationResult passes the history lines above but throws here, so the
                // catch logs it and the change is not deleted.
                if (operationResult.ResultType.ToString() == "SUCCESS" && transformChangeDto.OperationType == "Insert"
                    && bordroPlusIntegration == "0")
                {
                    // Write-back needs PayrollMode other than "1", or PayrollMode "1" together
                    // with DorlevelPayrollIntegration "1".
                    if (payrollMode != "1" || (payrollMode == "1" && dorlevelPayrollIntegration == "1"))
                    {
                        //gelen cevap başarılı ise ve operasyon insert ise ve 
                        object hrService = GetService(HRServiceFactoryNamespace.Replace("#entityName#", transformChangeDto.EntityName), HRServiceNamespace.Replace("#entityName#", transformChangeDto.EntityName), HRDtoNamespace.Replace("#entityName#", transformChangeDto.EntityName));
                        // The HR DTO needs a writable Guid property named ISGGuid. Guid.Parse
                        // throws FormatException if AffectedRecordId is not a GUID, which also
                        // skips the delete.
                        PropertyInfo sourceDtoPropertyInfo = sourceDto.GetType().GetProperty("ISGGuid");
                        Guid newGuid = Guid.Parse(operationResult.AffectedRecordId);
                        sourceDtoPropertyInfo.SetValue(sourceDto, newGuid, null);
                        // Saves the SH id on the HR record through the HR service's Update.
                        hrService.GetType().GetMethod("Update").Invoke(hrService, new object[] { sourceDto });
                    }
                }

                // Reached only if every step above succeeded; otherwise the change keeps
                // ResultCode "50".
                _transformChangeService.Delete(transformChangeDto.Id);
            }
            catch (Exception ex)
            {
                LogoLogger.Log("AfterLoad()\n" + ex.Message + "\n" + ex.StackTrace);
            }
        }

        private object GetService(string serviceFactoryTypeName, string serviceTypeName, string dtoTypeName)
        {
            Type[] types = new Type[] { 
                Type.GetType(serviceFactoryTypeName), 
                Type.GetType(serviceTypeName), 
                Type.GetType(dtoTypeName) 
            };

            // The type arguments follow ServiceFactory's order: factory, service, DTO.
            Type typedFactory = typeof(ServiceFactory<,,>).MakeGenericType(types);
            object serviceFactory = Activator.CreateInstance(typedFactory);
            object service = typedFactory.GetMethod("Create").Invoke(serviceFactory, null);

            return service;
        }

        private IDTO GetSourceDtoFromService(TransformChangeDTO transformChangeDto)
        {
            object hrService = GetService(HRServiceFactoryNamespace.Replace("#entityName#", transformChangeDto.EntityName), HRServiceNamespace.Replace("#entityName#", transformChangeDto.EntityName), HRDtoNamespace.Replace("#entityName#", transformChangeDto.EntityName));

            // The string[] is accepted as the object[] argument list through array covariance, so
            // SourceFkId becomes Get's single argument.
            IDTO sourceDto = (IDTO)hrService.GetType().GetMethod("Get").Invoke(hrService, new string[] { transformChangeDto.SourceFkId });

            return sourceDto;
        }

        private IDTO CreateSourceDtoForDelete(TransformChangeDTO transformChangeDto)
        {
            // Source type 1 builds a DTO that holds only the key, and type 2 is rejected. Any
            // other value returns null, which Transform then passes to HRToSH.
            if (transformChangeDto.SourceTypeId == 1)
            {
                switch (transformChangeDto.EntityName)
                {
                    case "Company":
                        // Only the id is set; every other field keeps its default when it goes
                        // through the transformer.
                        return new CompanyHRDTO { CompanyId = transformChangeDto.SourceFkId };
                    case "Location":
                        return new LocationHRDTO { LocationId = transformChangeDto.SourceFkId };
                    case "Profession":
                        return new ProfessionHRDTO { PersonelJobId = transformChangeDto.SourceFkId };
                    case "Position":
                        return new PositionHRDTO { PersonelTitleId = transformChangeDto.SourceFkId };
                    case "Department":
                        return new DepartmentHRDTO { DepartmentId = transformChangeDto.SourceFkId };
                    case "DepartmentUnit":
                        return new DepartmentUnitHRDTO { DepartmentUnitId = transformChangeDto.SourceFkId };
                    case "Employee":
                        return new EmployeeHRDTO { PersonelId = transformChangeDto.SourceFkId };
                    default:
                        throw new Exception("Invalid EntityName");
                }
            }
            else if (transformChangeDto.SourceTypeId == 2)
            {
                // SH -> HR
                throw new NotSupportedException();
            }

            return null;
        }

        /// <summary>
        /// 405 is checked first: BordroPlusIntegration not "1", DorlevelPayrollIntegration "1", and
        /// entity Position, Department or DepartmentUnit. 404 requires neither integration "1",
        /// PayrollMode neither "0" nor "1", and entity Profession.
        /// </summary>
        private int GetProceed(TransformChangeDTO transformChangeDto)
        {
            // The default of 100 means the change is processed. Example: BordroPlusIntegration
            // "0", DorlevelPayrollIntegration "1" and entity "Department" give 405.
            // BordroPlusIntegration "0", DorlevelPayrollIntegration "0", PayrollMode "2" and
            // entity "Profession" give 404.
            int proceed = 100;

            string payrollMode = ConfigurationManager.AppSettings["PayrollMode"];
            // A missing PayrollMode is null and, like any value other than "0" or "1", makes this
            // false.
            bool payrollModeControl = payrollMode == "0" || payrollMode == "1";
            string bordroPlusIntegration = ConfigurationManager.AppSettings["BordroPlusIntegration"];
            string dorlevelPayrollIntegration = ConfigurationManager.AppSettings["DorlevelPayrollIntegration"];

            // A missing setting reads as null and so counts as "not 1". List.Contains compares
            // case-sensitively, so an entity named "department" would get 100.
            if (bordroPlusIntegration != "1" && dorlevelPayrollIntegration == "1" && _skipListDorlevelPayrollIntegration.Contains(transformChangeDto.EntityName))
            {
                proceed = 405;
            }
            else if (bordroPlusIntegration != "1" && dorlevelPayrollIntegration != "1" && payrollModeControl == false && _skipListWithoutIntegration.Contains(transformChangeDto.EntityName))
            {
                proceed = 404;
            }

            return proceed;
        }
    }
}
