/*
 * Serializes ColDictTypeBoolean as three public values, an int uid and two booleans, writing each
 * with the built-in int or bool serializer. Read builds a fresh instance and fills it until no
 * property names remain.
 */
using UnityEngine;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[]{"uid", "isGot", "isNew"})]
	public class ES3UserType_ColDictTypeBoolean : ES3Type
	{
		public static ES3Type Instance = null;

		public ES3UserType_ColDictTypeBoolean() : base(typeof(global::ColDictTypeBoolean))
		{ 
			Instance = this;
			priority = 1;
		}

		
		public override void Write(object obj, ES3Writer writer)
		{
			var instance = (global::ColDictTypeBoolean)obj;
			
			// Keys are plain strings, so a key renamed here without the matching case in Read
			// leaves that value at its default on load.
			writer.WriteProperty("uid", instance.uid, ES3Type_int.Instance);
			writer.WriteProperty("isGot", instance.isGot, ES3Type_bool.Instance);
			writer.WriteProperty("isNew", instance.isNew, ES3Type_bool.Instance);
		}

		public override object Read<T>(ES3Reader reader)
		{
			var instance = new global::ColDictTypeBoolean();
			string propertyName;
			while((propertyName = reader.ReadPropertyName()) != null)
			{
				switch(propertyName)
				{
					
					case "uid":
						instance.uid = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "isGot":
						instance.isGot = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "isNew":
						instance.isNew = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						// Keys with no case are skipped, which keeps the reader aligned for the
						// next key.
						reader.Skip();
						break;
				}
			}
			return instance;
		}
	}


	public class ES3UserType_ColDictTypeBooleanArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_ColDictTypeBooleanArray() : base(typeof(global::ColDictTypeBoolean[]), ES3UserType_ColDictTypeBoolean.Instance)
		{
			Instance = this;
		}
	}
}
