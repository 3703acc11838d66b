// Stand-in for Prime31's Utils: logObject prints a dictionary, list or value on one line.
using System.Collections;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object a_Obj)
		{
			var sb = new StringBuilder();
			Append(sb, a_Obj);
			Debug.Log(sb.ToString());
		}

		static void Append(StringBuilder sb, object a_Obj)
		{
			if (a_Obj is IDictionary dict)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in dict)
				{
					if (!first) sb.Append(", ");
					first = false;
					sb.Append(e.Key).Append(": ");
					Append(sb, e.Value);
				}
				sb.Append('}');
			}
			else if (a_Obj is IList list)
			{
				sb.Append('[');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0) sb.Append(", ");
					Append(sb, list[i]);
				}
				sb.Append(']');
			}
			else sb.Append(a_Obj == null ? "null" : a_Obj.ToString());
		}
	}
}
