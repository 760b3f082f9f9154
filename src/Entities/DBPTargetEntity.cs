/*
 * Maps one row of the bizgazetm_dbptargets table, keyed by a database-generated DBPTargetId. Each
 * row holds twelve decimal monthly targets for a segment tag and plan name, tied to a target
 * definition.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Unibase.Platform.Data;

namespace Dramedex.Entities
{
	[Serializable]
	[Table("bizgazetm_dbptargets")]
    [Audit(false)]
	internal class DBPTargetEntity : BaseEntity, IEntity<Int64>
    {
		/// <summary>
		/// Identity column, so the database fills this key on insert.
		/// </summary>
		[Column("DBPTargetId")]
		[Key()]
		[DatabaseGenerated(DatabaseGeneratedOption.Identity)]
		public long __Id {get;set;}
		/// <summary>
		/// Must match the Column and Table attributes above, which hold the same strings.
		/// </summary>
		public string __PkColumn => "DBPTargetId";
		public string __TableName => "bizgazetm_dbptargets";
		public  long SegmentTagId { get; set; } 
		public  string PlanName { get; set; } 
		public  decimal January { get; set; } 
		public  decimal February { get; set; } 
		public  decimal March { get; set; } 
		public  decimal April { get; set; } 
		public  decimal May { get; set; } 
		public  decimal June { get; set; } 
		public  decimal July { get; set; } 
		public  decimal August { get; set; } 
		public  decimal September { get; set; } 
		public  decimal October { get; set; } 
		public  decimal November { get; set; } 
		public  decimal December { get; set; } 
		public  long TargetDefinitionId { get; set; } 

		/// <summary>
		/// Returns false in every case, even before the key is assigned.
		/// </summary>
		public bool IsTransient()
		{
			return false;
		}
	}
}
