// Stand-in for the LINQtoCSV library (LINQtoCSV.CsvContext, CsvFileDescription, DataRow, DataRowItem):
// untyped rows, read for real by the CsvHelper package.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CsvHelper;

namespace LINQtoCSV
{
	public class CsvFileDescription
	{
		public char SeparatorChar { get; set; } = ',';
		public bool FirstLineHasColumnNames { get; set; } = true;
		public string FileCultureName { get; set; } = CultureInfo.CurrentCulture.Name;
	}

	/// <summary>
	/// This stub keeps only each cell's text, whereas LINQtoCSV's DataRowItem also carries the line
	/// number the cell was read from.
	/// </summary>
	public class DataRowItem
	{
		public DataRowItem(string value)
		{
			Value = value;
		}

		public string Value { get; private set; }
	}

	// A row: its cells by column position.
	public class DataRow : List<DataRowItem>
	{
	}

	public class CsvContext
	{
		public IEnumerable<T> Read<T>(StreamReader stream, CsvFileDescription fileDescription) where T : DataRow, new()
		{
			var options = new CsvReaderOptions
			{
				Separator = fileDescription.SeparatorChar,
				HasHeader = fileDescription.FirstLineHasColumnNames,
				FormatProvider = CultureInfo.GetCultureInfo(fileDescription.FileCultureName)
			};
			using (CsvReader reader = CsvReader.Create(stream, options, true))
			{
				while (reader.Read())
				{
					var row = new T();
					for (int i = 0; i < reader.FieldCount; i++)
					{
						row.Add(new DataRowItem(reader.GetString(i)));
					}
					yield return row;
				}
			}
		}
	}
}
