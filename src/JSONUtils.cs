/*
 * Builds JSON text from a Dictionary<string, object>. The dictionary and ArrayList writers call
 * each other for nested values, and both pass keys and quoted values through Escape.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public static class JSONUtils 
{
	/// <summary>
	/// Exact type matches only. int and long are written raw, and float and double with eight fixed
	/// decimals in invariant culture (1.5 gives 1.50000000). Nested Dictionary&lt;string,
	/// object&gt; and ArrayList recurse. Everything else is quoted via ToString. Keys and quoted
	/// values are escaped.
	/// </summary>
	public static string ConvertToJSON(Dictionary<string, object> args)
	{
		StringBuilder sb = new StringBuilder();
		// The opening brace is written at the first entry; with no entries the check after the
		// loop adds it, so an empty dictionary gives {}.
		bool isFirstElement = true;
		foreach ( KeyValuePair<string, object> kvp in args ) 
		{
			if (isFirstElement)
			{
				isFirstElement = false;
				sb.Append("{");
			}
			else
			{
				sb.Append(",");
			}
			// Null values become a bare null literal.
			if (kvp.Value == null)
			{
				sb.Append("\"");
				sb.Append(Escape(kvp.Key));
				sb.Append("\":");
				sb.Append("null");
			}
			else
			{
				System.Type type = kvp.Value.GetType();
				sb.Append("\"");
				sb.Append(Escape(kvp.Key));
				sb.Append("\":");
				// GetType equality matches exact types only, so a short or a Dictionary subclass
				// falls through to the quoted branch, e.g. a short 5 becomes "5".
				if (type == typeof(int) || type == typeof(long))
				{
					sb.Append(kvp.Value.ToString());
				}
				else if (type == typeof(float) || type == typeof(double))
				{
					sb.Append(string.Format(CultureInfo.InvariantCulture, "{0:F8}", kvp.Value));
				}
				else if (type == typeof(Dictionary<string, object>))
				{
					sb.Append(ConvertToJSON((Dictionary<string, object>)kvp.Value));
				}
				else if (type == typeof(ArrayList))
				{
					sb.Append(ConvertToJSON((ArrayList)kvp.Value));
				}
				else if (type == typeof(string))
				{
					sb.Append("\"");
					sb.Append(Escape(kvp.Value));
					sb.Append("\"");
				}
				else
				{
					// Any other type, bool included, becomes a quoted string, so true becomes
					// "True".
					sb.Append("\"");
					sb.Append(Escape(kvp.Value));
					sb.Append("\"");
				}
			}
		}
		if (isFirstElement)
		{
			sb.Append("{");
		}
		sb.Append("}");
		return sb.ToString();
	}

	private static string ConvertToJSON(ArrayList args)
	{
		StringBuilder sb = new StringBuilder();
		bool isFirstElement = true;
		foreach (object arg in args)
		{
			if (isFirstElement)
			{
				isFirstElement = false;
				sb.Append("[");
			}
			else
			{
				sb.Append(",");
			}
			if (arg == null)
			{
				sb.Append("null");
			}
			else
			{
				System.Type type = arg.GetType();
				if (type == typeof(int) || type == typeof(long))
				{
					sb.Append(arg.ToString());
				}
				else if (type == typeof(float) || type == typeof(double))
				{
					sb.Append(string.Format(CultureInfo.InvariantCulture, "{0:F8}", arg));
				}
				else if (type == typeof(Dictionary<string, object>))
				{
					sb.Append(ConvertToJSON((Dictionary<string, object>)arg));
				}
				else if (type == typeof(ArrayList))
				{
					sb.Append(ConvertToJSON((ArrayList)arg));
				}
				else if (type == typeof(string))
				{
					sb.Append("\"");
					sb.Append(Escape(arg));
					sb.Append("\"");
				}
				else
				{
					sb.Append("\"");
					sb.Append(Escape(arg));
					sb.Append("\"");
				}
			}
		}
		// An empty list gives [].
		if (isFirstElement)
		{
			sb.Append("[");
		}
		sb.Append("]");
		return sb.ToString();
	}

	// Quotes and backslashes get a backslash; control characters become \uXXXX.
	private static string Escape(object value)
	{
		StringBuilder sb = new StringBuilder();
		foreach (char c in value.ToString())
		{
			if (c == '"' || c == '\\')
			{
				sb.Append('\\');
				sb.Append(c);
			}
			else if (c < ' ')
			{
				sb.Append(string.Format("\\u{0:x4}", (int)c));
			}
			else
			{
				sb.Append(c);
			}
		}
		return sb.ToString();
	}
}
