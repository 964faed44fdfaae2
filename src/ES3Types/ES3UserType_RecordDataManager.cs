/*
 * Saves and loads RecordDataManager through two private fields, _recordData and _testStageNum,
 * reached by reflection by name. _recordData carries an entire RecordData, so loading a manager
 * rebuilds the whole record beneath it.
 */
using UnityEngine;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[]{"_recordData", "_testStageNum"})]
	public class ES3UserType_RecordDataManager : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_RecordDataManager() : base(typeof(global::RecordDataManager))
		{ 
			Instance = this;
			priority = 1;
		}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (global::RecordDataManager)obj;
			
			writer.WritePrivateField("_recordData", instance);
			writer.WritePrivateField("_testStageNum", instance);
		}

		
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (global::RecordDataManager)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "_recordData":
						// Read<RecordData>() names no serializer, so the one the type manager
						// holds for RecordData decides how the nested object is read.
						instance = (global::RecordDataManager)reader.SetPrivateField("_recordData", reader.Read<global::RecordData>(), instance);
						break;
					case "_testStageNum":
						instance = (global::RecordDataManager)reader.SetPrivateField("_testStageNum", reader.Read<System.Int32>(), instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
		
		protected override object ReadObject<T>(ES3Reader reader)
		{
			// A fresh manager is built and filled through the shared ReadObject switch.
			var instance = new global::RecordDataManager();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3UserType_RecordDataManagerArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_RecordDataManagerArray() : base(typeof(global::RecordDataManager[]), ES3UserType_RecordDataManager.Instance)
		{
			Instance = this;
		}
	}
}
