/*
 * Maps one row of bizgazemobil_dsrvolumesetting, linking a target configuration, quarter, year,
 * customer tag and employee tag to item ids with include and required flags.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Unibase.Platform.Data;

namespace Dramedex.Entities
{
	[Serializable]
	[Table("bizgazemobil_dsrvolumesetting")]
    [Audit(false)]
	internal class DSRVolumeSettingEntity : BaseEntity, IEntity<Int64>
    {
		[Column("dsrvolumesettingid")]
		[Key()]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public long __Id {get;set;}
		public string __PkColumn => "dsrvolumesettingid";
		public string __TableName => "bizgazemobil_dsrvolumesetting";
		public  long Id { get; set; } 
		public  long DsrTargetConfigId { get; set; } 
		public  string Quarter { get; set; } 
		public  string Year { get; set; } 
		public  string CustomerTag { get; set; } 
		public  long EmployeeTagid { get; set; } 
		/// <summary>
		/// Bool here, while DsrVolumeSetting reads the same table with int flags.
		/// </summary>
		public  bool IsIncluded { get; set; } 
		public  bool IsRequired { get; set; } 
		public  string ItemIds { get; set; } 

		public bool IsTransient()
		{
			return false;
		}
	}
}
