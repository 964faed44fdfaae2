/*
 * Saves and loads MonthlyGoal through its four private fields, which are written by reflection
 * under their own names and set back by name on load. The parameterless ReadObject creates a
 * MonthlyGoal and passes it to the overload that fills an existing object, so both load paths
 * share one switch.
 */
using UnityEngine;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[]{"_uid", "_state", "_mgCondState", "_curValueForCheck_Sum"})]
	public class ES3UserType_MonthlyGoal : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_MonthlyGoal() : base(typeof(global::MonthlyGoal))
		{ 
			Instance = this;
			priority = 1;
		}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			// Field types come from the declarations, so the reads below must use the same types:
			// int, MgState, MgCondState and string.
			var instance = (global::MonthlyGoal)obj;
			
			writer.WritePrivateField("_uid", instance);
			writer.WritePrivateField("_state", instance);
			writer.WritePrivateField("_mgCondState", instance);
			writer.WritePrivateField("_curValueForCheck_Sum", instance);
		}

		
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (global::MonthlyGoal)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "_uid":
						instance = (global::MonthlyGoal)reader.SetPrivateField("_uid", reader.Read<System.Int32>(), instance);
						break;
					case "_state":
						instance = (global::MonthlyGoal)reader.SetPrivateField("_state", reader.Read<global::MgState>(), instance);
						break;
					case "_mgCondState":
						instance = (global::MonthlyGoal)reader.SetPrivateField("_mgCondState", reader.Read<global::MgCondState>(), instance);
						break;
					case "_curValueForCheck_Sum":
						// _curValueForCheck_Sum is stored and restored as a string, not as a
						// number.
						instance = (global::MonthlyGoal)reader.SetPrivateField("_curValueForCheck_Sum", reader.Read<System.String>(), instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
		
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new global::MonthlyGoal();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3UserType_MonthlyGoalArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Takes ES3UserType_MonthlyGoal.Instance as it is at construction time, so that serializer
		/// must already exist.
		/// </summary>
		public ES3UserType_MonthlyGoalArray() : base(typeof(global::MonthlyGoal[]), ES3UserType_MonthlyGoal.Instance)
		{
			Instance = this;
		}
	}
}
