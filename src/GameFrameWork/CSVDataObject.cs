/*
 * Holds one parsed row as a header-to-text dictionary that CSVTable fills, with readers that parse
 * a cell as an int or a float.
 */
using System.Collections.Generic;
using System.Globalization;

namespace GameFrameWork
{
    /// <summary>
    /// One table row; cells by column header.
    /// </summary>
    public class CSVDataObject
    {
        public Dictionary<string, string> Cells = new Dictionary<string, string>();

        public string this[string column]
        {
            // A column missing from the row throws KeyNotFoundException, and that includes columns
            // dropped because the row had fewer cells than the header.
            get { return Cells[column]; }
        }

        public string GetValue(string column)
        {
            return Cells[column];
        }

        public int getIntForKey(string column)
        {
            // The invariant culture makes "1.5" parse the same on every device locale; an empty or
            // non-numeric cell throws FormatException.
            return int.Parse(Cells[column], CultureInfo.InvariantCulture);
        }

        public float getFloatForKey(string column)
        {
            return float.Parse(Cells[column], CultureInfo.InvariantCulture);
        }
    }
}
