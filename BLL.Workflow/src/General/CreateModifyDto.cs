/*
 * Carries who created a record and when, flattened onto the entities' CreatedBy and CreationDate.
 */
using System;

namespace Models.Workflow.General
{
    public class CreateModifyDto
    {
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
