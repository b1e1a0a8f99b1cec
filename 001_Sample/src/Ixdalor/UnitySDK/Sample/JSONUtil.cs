/*
 * Static wrappers around the Json serializer: one turns objects into JSON text, another breaks it
 * after every comma for reading, and the third parses text into a dictionary.
 */
using System.Collections.Generic;

namespace Ixdalor.UnitySDK.Sample {
	public class JSONUtil {
		public static string Serialize(object obj) {
			return Json.Serialize(obj);
		}
		public static string SerializeDebug (object obj) {
			string result = Json.Serialize(obj);
			return result.Replace(",", ",\n");
		}
		public static Dictionary<string, object> Deserialize(string jsonStr)
		{
			// The as cast yields null whenever the parsed value is not a Dictionary<string,
			// object>.
			return Json.Deserialize(jsonStr) as Dictionary<string, object>;
		}
	}
}
