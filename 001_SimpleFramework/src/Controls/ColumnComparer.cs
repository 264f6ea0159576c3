namespace SimpleFramework.Controls
{
	using System.Collections;
	using System.Collections.Generic;

    /// <summary>  Compares table rows by the text of a single column.   </summary>
	public class ColumnComparer : IComparer<object[]> 
	{
		private int columnIndex;
		private bool ascending;

		public ColumnComparer(int columnIndex, bool ascending) 
		{
			this.columnIndex = columnIndex;
			this.ascending = ascending;
		}

		#region IComparer Members

		public int Compare(object[] x, object[] y) 
		{
			// When ascending is true the order is ascending, and when it is false it is descending.
			// Comparison is ordinal, which is case-sensitive. A null cell throws.
			if(ascending) 
			{
				return string.CompareOrdinal(x[columnIndex].ToString(), y[columnIndex].ToString());
			}
			else
			{
				return string.CompareOrdinal(y[columnIndex].ToString(), x[columnIndex].ToString());
			}
		}
		#endregion
	}
}
