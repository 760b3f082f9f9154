/*
 * Maps one row of the bizgazetm_dbp_targetplannings table to a persisted entity keyed by a
 * database-generated long. Each plan row is placed by state, district, product line and segment
 * tag. It holds twelve monthly account counts, twelve monthly quantities and a total quantity, and
 * it points to a target definition through TargetDefinitionId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Unibase.Platform.Data;

namespace Dramedex.Entities
{
	[Serializable]
	[Table("bizgazetm_dbp_targetplannings")]
    [Audit(false)]
	internal class DBPPlanning : BaseEntity, IEntity<Int64>
    {
		/// <summary>
		/// Maps to the PlanId column. Because the column is an identity, the database assigns the
		/// value on insert rather than the caller.
		/// </summary>
		[Column("PlanId")]
		[Key()]
		[DatabaseGenerated(DatabaseGeneratedOption.Identity)]
		public long __Id {get;set;}
		/// <summary>
		/// These two strings repeat the Column and Table attribute values, so a rename must change
		/// both places to keep them in step.
		/// </summary>
		public string __PkColumn => "PlanId";
		public string __TableName => "bizgazetm_dbp_targetplannings";
		public  long StateId { get; set; } 
		public  long DistrictId { get; set; } 
		public  long ProductlineId { get; set; } 
		public  long SegmentTagId { get; set; } 
		public  string PlanName { get; set; } 
		public  long JanuaryAccounts { get; set; } 
		public  long FebruaryAccounts { get; set; } 
		public  long MarchAccounts { get; set; } 
		public  long AprilAccounts { get; set; } 
		public  long MayAccounts { get; set; } 
		public  long JuneAccounts { get; set; } 
		public  long JulyAccounts { get; set; } 
		public  long AugustAccounts { get; set; } 
		public  long SeptemberAccounts { get; set; } 
		public  long OctoberAccounts { get; set; } 
		public  long NovemberAccounts { get; set; } 
		public  long DecemberAccounts { get; set; } 
		public  decimal JanuaryQty { get; set; } 
		public  decimal FebruaryQty { get; set; } 
		public  decimal MarchQty { get; set; } 
		public  decimal AprilQty { get; set; } 
		public  decimal MayQty { get; set; } 
		public  decimal JuneQty { get; set; } 
		public  decimal JulyQty { get; set; } 
		public  decimal AugustQty { get; set; } 
		public  decimal SeptemberQty { get; set; } 
		public  decimal OctoberQty { get; set; } 
		public  decimal NovemberQty { get; set; } 
		public  decimal DecemberQty { get; set; } 
		/// <summary>
		/// Stored as its own column. Nothing in this class adds up the twelve monthly quantities,
		/// so whoever saves the row sets this value.
		/// </summary>
		public  decimal TotalQty { get; set; } 
		public  long TargetDefinitionId { get; set; } 

		/// <summary>
		/// Always returns false, whether or not __Id still holds zero.
		/// </summary>
		public bool IsTransient()
		{
			return false;
		}
	}
}
