/*
 * A boundary entity of an evaluation scale interval, whose definition type enum holds only
 * FIXED_VALUE. It has nullable fixed value slots for a number, a text and a date-time.
 */
using System;
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.TenderingSupport
{
    public enum BoundaryDefinitionTypeEnum
    {
        FIXED_VALUE
    }

    public class EvaluationScaleIntervalBoundary : BaseEntity
    {
        public BoundaryDefinitionTypeEnum DefinitionType { get; set; }

        public decimal? FixedValueNumeric { get; set; }

        public string FixedValueText { get; set; }

        public DateTime? FixedValueDateTime { get; set; }
    }
}
