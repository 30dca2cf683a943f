/*
 * A cost center code, keyed and stored in column CostCenter.
 */
namespace DAL.Workflow.Entities
{
    public class CostCenter
    {
        public string CostCenter1 { get; set; }
    }
}
