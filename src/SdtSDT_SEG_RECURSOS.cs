/*
 * Holds one resource entry with a single string value, mapped to the JSON key RECU_ID, so a JSON
 * list such as [{"RECU_ID":"x"}] deserializes into these objects.
 */
using GeneXus.Application;
using GeneXus.Utils;
using System;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
namespace GeneXus.Programs {
	[XmlType(TypeName = "SDT_SEG_RECURSOS", Namespace = "WSModuloSeguridad")]
	public class SdtSDT_SEG_RECURSOS : GxUserType
	{
		public SdtSDT_SEG_RECURSOS( )
		{
		}

		public SdtSDT_SEG_RECURSOS( IGxContext context )
		{
			this.context = context;
		}

		[JsonPropertyName("RECU_ID")]
		public string gxTpr_Recu_id
		{
			get {
				return gxTv_SdtSDT_SEG_RECURSOS_Recu_id ;
			}

			set {
				gxTv_SdtSDT_SEG_RECURSOS_Recu_id = value;
			}

		}

		/// <summary>
		/// The value starts as an empty string, so an object read from JSON without RECU_ID keeps
		/// "" rather than null.
		/// </summary>
		protected string gxTv_SdtSDT_SEG_RECURSOS_Recu_id = "" ;
	}

}
