/*
 * Copies the rows of a DataTable that match a DataTable.Select filter into a new table with the
 * source's schema, renumbering a serial column from 1 when that column exists.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;

namespace VeltaVia.Common
{
	internal class DataTableFilterHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DataTable FilterRows(DataTable source, string filter)
		{
			// A null or row-less source yields this table with no columns or rows.
			DataTable dataTable = new DataTable();
			if (source != null && source.Rows.Count > 0)
			{
				dataTable = source.Clone();
				DataRow[] rows = source.Select(filter);
				int serialNumber = 1;
				for (int j = 0; j < rows.Length; j++)
				{
					if (dataTable.Columns.Contains(ProtectedStrings.Get(431886)))
					{
						// The number is written into the source row before ImportRow copies it, so
						// the source table receives the numbering too.
						rows[j][ProtectedStrings.Get(431886)] = serialNumber;
						serialNumber++;
					}
					dataTable.ImportRow(rows[j]);
				}
			}
			return dataTable;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataTableFilterHelper()
		{
			RuntimeSupport.RuntimeInitializer.Initialize();
		}
	}
}
