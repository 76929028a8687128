/*
 * Parses CSV text into rows keyed by their first cell: the first non-blank line becomes the
 * header, and each later line maps header names to its cells by position.
 */
using System.Collections.Generic;

namespace GameFrameWork
{
    /// <summary>
    /// Header row, then one row a line, comma-separated, no quoting; rows keyed by the first column.
    /// </summary>
    public class CSVTable
    {
        public Dictionary<string, CSVDataObject> DataObjDic = new Dictionary<string, CSVDataObject>();

        public CSVTable(string text)
        {
            string[] header = null;
            foreach (string line in text.Split('\n'))
            {
                // Strips the carriage return of Windows line endings, so the last column's header
                // name and value don't end in \r.
                string row = line.TrimEnd('\r');
                // Blank or whitespace-only lines are skipped before and after the header alike.
                if (row.Trim().Length == 0)
                {
                    continue;
                }
                // Cells keep their surrounding spaces, and a comma inside quotes still splits.
                string[] cells = row.Split(',');
                if (header == null)
                {
                    header = cells;
                    continue;
                }
                CSVDataObject dataObj = new CSVDataObject();
                // Stops at the shorter of header and row: extra cells are dropped, and missing
                // ones leave their column absent.
                for (int i = 0; i < header.Length && i < cells.Length; i++)
                {
                    dataObj.Cells[header[i]] = cells[i];
                }
                // A repeated first cell overwrites the earlier row, so the last one wins.
                DataObjDic[cells[0]] = dataObj;
            }
        }

        public CSVDataObject this[string rowKey]
        {
            get { return DataObjDic[rowKey]; }
        }
    }
}
