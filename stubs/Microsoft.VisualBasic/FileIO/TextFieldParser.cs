// Stand-in for the Microsoft.VisualBasic runtime (Debian's Mono lacks it): only what the project calls.
// TextFieldParser reads delimited lines; a field in double quotes may hold delimiters and doubled quotes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.VisualBasic.FileIO
{
	public enum FieldType
	{
		Delimited,
		FixedWidth
	}

	public class TextFieldParser : IDisposable
	{
		readonly StreamReader reader;
		string[] delimiters = new string[0];

		public TextFieldParser(string path, Encoding defaultEncoding)
		{
			reader = new StreamReader(path, defaultEncoding);
		}

		public FieldType TextFieldType { get; set; }

		public void SetDelimiters(params string[] delimiters)
		{
			this.delimiters = delimiters;
		}

		public bool EndOfData
		{
			get { return reader.Peek() < 0; }
		}

		/// <summary>
		/// At end of input, ReadLine gives null and this stub then throws on line.Length, unlike
		/// the library's ReadFields, which returns null. It also splits every line by delimiters,
		/// whatever TextFieldType holds.
		/// </summary>
		public string[] ReadFields()
		{
			string line = reader.ReadLine();
			List<string> fields = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			int i = 0;
			while (true)
			{
				while (i < line.Length && !quoted && field.Length == 0 && line[i] == ' ')
				{
					i++;
				}
				if (i < line.Length && line[i] == '"' && field.Length == 0 && !quoted)
				{
					quoted = true;
					i++;
					continue;
				}
				if (quoted)
				{
					int end = line.IndexOf('"', i);
					if (end < 0)
					{
						throw new MalformedLineException("Line has an unclosed quoted field.");
					}
					field.Append(line, i, end - i);
					i = end + 1;
					if (i < line.Length && line[i] == '"')
					{
						field.Append('"');
						i++;
						continue;
					}
					quoted = false;
				}
				int next = -1;
				string delimiter = null;
				foreach (string d in delimiters)
				{
					int at = line.IndexOf(d, i, StringComparison.Ordinal);
					if (at >= 0 && (next < 0 || at < next))
					{
						next = at;
						delimiter = d;
					}
				}
				field.Append(line, i, (next < 0 ? line.Length : next) - i);
				fields.Add(field.ToString().Trim());
				field.Length = 0;
				if (next < 0)
				{
					return fields.ToArray();
				}
				i = next + delimiter.Length;
			}
		}

		public void Dispose()
		{
			reader.Dispose();
		}
	}

	public class MalformedLineException : Exception
	{
		public MalformedLineException(string message) : base(message)
		{
		}
	}
}
