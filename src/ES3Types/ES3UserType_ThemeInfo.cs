/*
 * Teaches Easy Save 3 how to write and read ThemeInfo objects and arrays of them. WriteObject
 * stores eleven private fields by name. ReadObject walks the properties found in the save and sets
 * each matching field from a read of its declared type. A field name must match in three places:
 * the ES3Properties attribute, WriteObject and the read switch. Each Read<T> must also match that
 * field's type in ThemeInfo. The array serializer takes the element serializer's static Instance
 * when it is built, so the element serializer must exist first.
 */
using UnityEngine;

namespace ES3Types
{
	/// <summary>
	/// Easy Save 3 serializer for ThemeInfo, reading and writing its private fields by name through
	/// reflection. The monthly goals in _curMonGoals go through ES3UserType_MonthlyGoal; their
	/// conditions are rebuilt after loading (ThemeInfo.InitMonthlyGoalsForLoad).
	/// </summary>
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[]{"_uid", "_themeNum", "_curWeekProgress", "_curDifficultyAtEachWeek", "_monthlyIncomeGoals", "_themeRank", "_occuredQuestInfos", "_curMonGoals", "_isFreeMode", "_weekUIDs", "_refParam"})]
	public class ES3UserType_ThemeInfo : ES3ObjectType
	{
		// Set by the constructor; ES3UserType_ThemeInfoArray reads it when that type is built.
		public static ES3Type Instance = null;

		public ES3UserType_ThemeInfo() : base(typeof(global::ThemeInfo))
		{ 
			Instance = this;
			priority = 1;
		}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			// The cast throws InvalidCastException if obj is not a ThemeInfo.
			var instance = (global::ThemeInfo)obj;
			
			// Write order does not matter to reading, which switches on each property name it
			// finds.
			writer.WritePrivateField("_uid", instance);
			writer.WritePrivateField("_themeNum", instance);
			writer.WritePrivateField("_curWeekProgress", instance);
			writer.WritePrivateField("_curDifficultyAtEachWeek", instance);
			writer.WritePrivateField("_monthlyIncomeGoals", instance);
			writer.WritePrivateField("_themeRank", instance);
			writer.WritePrivateField("_occuredQuestInfos", instance);
			writer.WritePrivateField("_curMonGoals", instance);
			writer.WritePrivateField("_isFreeMode", instance);
			writer.WritePrivateField("_weekUIDs", instance);
			writer.WritePrivateField("_refParam", instance);
		}

		
		// Fills an existing object, so any field absent from the save keeps the value it already
		// had.
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (global::ThemeInfo)obj;
			// Only the properties present in the save are visited, so an older save can carry
			// fewer fields than are listed here.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "_uid":
						// SetPrivateField returns the object, which is stored back in instance for
						// the cases that follow.
						instance = (global::ThemeInfo)reader.SetPrivateField("_uid", reader.Read<System.Int32>(), instance);
						break;
					case "_themeNum":
						instance = (global::ThemeInfo)reader.SetPrivateField("_themeNum", reader.Read<System.Int32>(), instance);
						break;
					case "_curWeekProgress":
						instance = (global::ThemeInfo)reader.SetPrivateField("_curWeekProgress", reader.Read<global::WeekProgress>(), instance);
						break;
					case "_curDifficultyAtEachWeek":
						instance = (global::ThemeInfo)reader.SetPrivateField("_curDifficultyAtEachWeek", reader.Read<global::DifficultyType[]>(), instance);
						break;
					case "_monthlyIncomeGoals":
						// The pair of ints is read as a ValueTuple, so the field in ThemeInfo must
						// have exactly that type.
						instance = (global::ThemeInfo)reader.SetPrivateField("_monthlyIncomeGoals", reader.Read<System.ValueTuple<System.Int32, System.Int32>>(), instance);
						break;
					case "_themeRank":
						instance = (global::ThemeInfo)reader.SetPrivateField("_themeRank", reader.Read<global::ThemeRank>(), instance);
						break;
					case "_occuredQuestInfos":
						instance = (global::ThemeInfo)reader.SetPrivateField("_occuredQuestInfos", reader.Read<System.Collections.Generic.Dictionary<System.Int32, System.Boolean>>(), instance);
						break;
					case "_curMonGoals":
						instance = (global::ThemeInfo)reader.SetPrivateField("_curMonGoals", reader.Read<System.Collections.Generic.List<global::MonthlyGoal>>(), instance);
						break;
					case "_isFreeMode":
						instance = (global::ThemeInfo)reader.SetPrivateField("_isFreeMode", reader.Read<System.Boolean>(), instance);
						break;
					case "_weekUIDs":
						instance = (global::ThemeInfo)reader.SetPrivateField("_weekUIDs", reader.Read<System.Int32[]>(), instance);
						break;
					case "_refParam":
						instance = (global::ThemeInfo)reader.SetPrivateField("_refParam", reader.Read<System.String>(), instance);
						break;
					default:
						// Unknown names, such as a field that is no longer listed, are skipped so
						// the rest of the object still loads.
						reader.Skip();
						break;
				}
			}
		}
		
		protected override object ReadObject<T>(ES3Reader reader)
		{
			// Needs a parameterless ThemeInfo constructor; fields the save does not hold keep
			// whatever that constructor set.
			var instance = new global::ThemeInfo();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3UserType_ThemeInfoArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// ES3UserType_ThemeInfo.Instance is read at this moment; if that serializer is not built
		/// yet, null is passed as the element type.
		/// </summary>
		public ES3UserType_ThemeInfoArray() : base(typeof(global::ThemeInfo[]), ES3UserType_ThemeInfo.Instance)
		{
			Instance = this;
		}
	}
}
