/*
 * Contract for stored rows: an integer Id and an optional last-modified time.
 */
using System;

namespace TigerNutrition
{
    public interface IDatabaseTableRow
    {
        int Id { get; set; }
        DateTime? LastModified { get; set; }
    }
}
