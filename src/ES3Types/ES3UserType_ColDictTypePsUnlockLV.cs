/*
 * Serializes ColDictTypePsUnlockLV as uid, curPsStep and isNew. The int and the bool go through
 * the built-in serializers directly. The PsUnlockLV value gets its serializer from ES3TypeMgr on
 * write and from its type alone on read. Read builds a new instance and fills it key by key.
 */
using UnityEngine;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[]{"uid", "curPsStep", "isNew"})]
	public class ES3UserType_ColDictTypePsUnlockLV : ES3Type
	{
		public static ES3Type Instance = null;

		public ES3UserType_ColDictTypePsUnlockLV() : base(typeof(global::ColDictTypePsUnlockLV))
		{ 
			Instance = this;
			priority = 1;
		}

		
		public override void Write(object obj, ES3Writer writer)
		{
			var instance = (global::ColDictTypePsUnlockLV)obj;
			
			writer.WriteProperty("uid", instance.uid, ES3Type_int.Instance);
			// curPsStep is written with a serializer looked up for PsUnlockLV, and Read below
			// names none, so both sides choose the serializer from the type alone.
			writer.WriteProperty("curPsStep", instance.curPsStep, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::PsUnlockLV), true));
			writer.WriteProperty("isNew", instance.isNew, ES3Type_bool.Instance);
		}

		public override object Read<T>(ES3Reader reader)
		{
			var instance = new global::ColDictTypePsUnlockLV();
			string propertyName;
			while((propertyName = reader.ReadPropertyName()) != null)
			{
				switch(propertyName)
				{
					
					case "uid":
						instance.uid = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "curPsStep":
						instance.curPsStep = reader.Read<global::PsUnlockLV>();
						break;
					case "isNew":
						instance.isNew = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
			return instance;
		}
	}


	public class ES3UserType_ColDictTypePsUnlockLVArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_ColDictTypePsUnlockLVArray() : base(typeof(global::ColDictTypePsUnlockLV[]), ES3UserType_ColDictTypePsUnlockLV.Instance)
		{
			Instance = this;
		}
	}
}
