/*
 * Calls Manager.Transform directly, with no app domain or server, for each entity name and checks
 * where each HR DTO field lands on the returned type. It covers renamed fields, the company Code
 * taken from CompanyId, and employee dates turned into strings.
 */
using System;
using IntegrationService;
using IntegrationService.Model.HR;
using SafetyHealthIntegration;
using Xunit;

namespace Backend.Tests.IntegrationService
{
    public class ManagerTransformTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own Manager.
        /// </summary>
        private readonly Manager _manager = new Manager();

        [Fact]
        public void TransformsEachEntityKindToItsSafetyHealthType()
        {
            var company = (CompanyTemp)_manager.Transform(new CompanyHRDTO { CompanyId = "7", Name = "Acme", Code = "HR-CODE", IsActive = true }, "Company");
            // Code comes out as "7", which is the CompanyId, not the HR Code "HR-CODE".
            Assert.Equal(("7", "7", "Acme", true), (company.CompanyId, company.Code, company.Name, company.IsActive));

            var location = (LocationTemp)_manager.Transform(new LocationHRDTO { LocationId = "L1", CompanyId = "7", DangerClass = 3, Telephone = "212", SocialSecurityNumber = "SGK-1", IsSubContructor = true }, "Location");
            // Telephone and SocialSecurityNumber arrive as TelephoneNo and SocialSecurityNo.
            Assert.Equal(("L1", "7", 3, "212", "SGK-1", true), (location.LocationId, location.CompanyId, location.DangerClass, location.TelephoneNo, location.SocialSecurityNo, location.IsSubContructor));

            var job = (PersonelJobTemp)_manager.Transform(new ProfessionHRDTO { PersonelJobId = "J1", Name = "Welder", IsActive = true }, "Profession");
            Assert.Equal(("J1", "Welder", true), (job.PersonelJobId, job.Name, job.IsActive));

            // Position maps to PersonelTitleTemp and Profession maps to PersonelJobTemp. Each cast
            // fails if Transform returns a different type.
            var title = (PersonelTitleTemp)_manager.Transform(new PositionHRDTO { PersonelTitleId = "T1", CompanyId = "7", Explanation = "Shift lead", Code = "SL" }, "Position");
            Assert.Equal(("T1", "7", "Shift lead", "SL"), (title.PersonelTitleId, title.CompanyId, title.Explanation, title.Code));

            var department = (DepartmentTemp)_manager.Transform(new DepartmentHRDTO { DepartmentId = "D1", CompanyId = "7", IsEHSDepartment = true }, "Department");
            Assert.Equal(("D1", "7", true), (department.DepartmentId, department.CompanyId, department.IsEHSDepartment));

            var unit = (DepartmentUnitTemp)_manager.Transform(new DepartmentUnitHRDTO { DepartmentUnitId = "U1", CompanyId = "7", IsEHSUnit = true }, "DepartmentUnit");
            Assert.Equal(("U1", "7", true), (unit.DepartmentUnitId, unit.CompanyId, unit.IsEHSUnit));

            var personel = (PersonelTemp)_manager.Transform(new EmployeeHRDTO
            {
                PersonelId = "P1", DepartmentId = "D1", DepartmentName = "Maintenance", BirthDate = new DateTime(1990, 5, 7, 13, 45, 0),
                RecruitmentDate = new DateTime(2015, 12, 31), MobilePhone = "555", OfficePhone = "212", HomePhone = "216"
            }, "Employee");
            Assert.Equal(("P1", "D1", "Maintenance"), (personel.PersonelId, personel.DepartmentId, personel.DepartmentName));
            // BirthDate 1990-05-07 13:45 becomes "07.05.1990" with the time dropped.
            // RecruitmentDate 2015-12-31 becomes "31.12.2015", and the unset ReleaseDate stays
            // null.
            Assert.Equal(("07.05.1990", "31.12.2015", null), (personel.BirthDate, personel.RecruitmentDate, personel.ReleaseDate));
            Assert.Equal(("555", "212", "216"), (personel.MobilePhoneNo, personel.OfficePhoneNo, personel.HomePhoneNo));
        }
    }
}
