// Stand-in for UnityEngine.AndroidJavaClass / AndroidJavaObject: the Java bridge, reaching the device stand-in AndroidDevice.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal AndroidJavaObject()
		{
		}

		public void Call(string methodName, params object[] args)
		{
			AndroidDevice.call(methodName, args);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return (ReturnType)AndroidDevice.call(methodName, args);
		}
	}

	public class AndroidJavaClass
	{
		readonly string class_name;

		public AndroidJavaClass(string className)
		{
			class_name = className;
		}

		/// <summary>Only UnityPlayer.currentActivity exists on the stand-in device.</summary>
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (class_name == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") {
				return (FieldType)(object)AndroidDevice.activity;
			}
			throw new MissingFieldException(class_name, fieldName);
		}
	}
}
