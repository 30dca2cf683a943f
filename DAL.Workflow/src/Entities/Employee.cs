/*
 * Employee code, names in both languages and an optional section code.
 */
namespace DAL.Workflow.Entities
{
    public class Employee
    {
        public int EmployeeCode { get; set; }
        public string Name { get; set; }
        public string ArabicName { get; set; }
        public int? SectionCode { get; set; }
    }
}
