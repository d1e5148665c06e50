/*
 * Turns collected report cells and CSS rules into one HTML page and opens it. The constructor
 * builds the whole page at once: getHTMLTable walks the cells in insertion order and emits one
 * table row per distinct row number. For each row, insertRow pads the row out to the table's
 * widest column and orders its cells by column, and format merges the row-wide, column-wide and
 * per-cell styles for each cell. showHTMLReport then writes the finished string to a timestamped
 * file under the report path and starts iexplore.exe on it.
 */
using System;

namespace DorraVan
{
    public class SulHTMLClass
    {
        /// <summary>
        /// One cell: the row and column as they were passed in, and its text before HTML encoding.
        /// </summary>
        public struct dataRows
        {
            public int colID;
            public int rowID;
            public string dataValue;
        }
        public enum formattype : int
        {
            unspecified = 0,
            row = 1,
            column = 2,
            cell = 3
        }
        public enum formatting : int
        {
            unspecified = 0,
            bold = 1,
            underline = 2,
            fontcolor = 3,
            backcolor = 4,
            fontsize = 5
        };
        /// <summary>
        /// A CSS rule in which -1 in rowID or colID acts as a wildcard: (-1, 3) targets column 3 in
        /// every row, and (2, -1) targets every cell of row 2.
        /// </summary>
        public struct cellFormatting
        {
            public int colID;
            public int rowID;
            public string formatValue;
        }
        /// <summary>
        /// Both arrays are null until their first append, and a null rowData is what getHTMLTable
        /// checks to show the no-data message.
        /// </summary>
        public struct tableData
        {
            public dataRows[] rowData;
            public cellFormatting[] cellFormat;
        }
        /// <summary>
        /// One rendered cell of the row being built: Id is the column number and val is the full td
        /// markup.
        /// </summary>
        public struct tmpRow
        {
            public int Id;
            public string val;
        }
        private tableData mTableData;
        public tableData TableData
        {
            get { return mTableData; }
            set { mTableData = value; }
        }
        private string mHTML = string.Empty;
        private string mReportName = string.Empty;
        /// <summary>
        /// The report name is HTML-encoded for the title. The page string is complete when the
        /// constructor returns, so later changes to TableData do not alter it.
        /// </summary>
        public SulHTMLClass(string reportName, tableData data)
        {
            mReportName = reportName;
            mHTML = "<html>\n" + insertTab() + "<head>\n";
            mHTML = mHTML + insertTab(2) + "<title>" + System.Net.WebUtility.HtmlEncode(reportName) + "</title>\n";
            mHTML = mHTML + insertTab() + "</head>\n";
            mHTML = mHTML + insertTab() + "<body style=\"font-family: Arial; font-size: 10px; background-color: #FFFFFF;\">\n";
            mHTML += getHTMLTable(data);
            mHTML = mHTML + insertTab() + "</body>\n";
            mHTML += "</html>";
        }
        public static dataRows initDataRow()
        {
            dataRows d;
            d.rowID = 0;
            d.colID = 0;
            d.dataValue = string.Empty;
            return d;
        }

        public static tableData initTableData()
        {
            tableData t;
            t.rowData = null;
            t.cellFormat = null;
            return t;
        }
        /// <summary>
        /// Both indices default to -1, the wildcard value that format() tests for.
        /// </summary>
        public static cellFormatting initFormatting()
        {
            cellFormatting c;
            c.rowID = -1;
            c.colID = -1;
            c.formatValue = string.Empty;
            return c;
        }
        private tmpRow initTmpRow()
        {
            tmpRow t;
            t.Id = -1;
            t.val = string.Empty;
            return t;
        }
        /// <summary>
        /// A quantity below 1 still yields one tab; insertTab(2) gives two.
        /// </summary>
        private string insertTab(int quantity)
        {
            string tab = string.Empty;
            if (quantity > 0)
            {
                for (int i = 0; i < quantity; i++)
                {
                    tab += "\t";
                }
            }
            else
            {
                tab = "\t";
            }
            return tab;
        }
        private string insertTab()
        {
            return "\t";

        }
        private string getHTMLTable(tableData data)
        {
            // Despite its name, this array collects the row numbers already emitted. Each distinct
            // row number gets one tr at the point its first cell appears, so rows come out in
            // first-write order, not numeric order, and a row number with no cells gets no tr.
            // Cells written to row 3 and then row 1 put row 3 first, with no row 2.
            int[] colIDs = null;
            string html = string.Empty;
            bool isFound = false;
            // A table with no cells at all gives the bold no-data message instead of a table.
            if (data.rowData != null)
            {
                html = insertTab() + "<table border=\"1\" width=\"100%\" cellpadding=\"2\">";
                for (int i = 0; i < data.rowData.Length; i++)
                {
                    isFound = false;
                    // Both branches emit the row the same way; the first cell simply has no list
                    // of emitted rows to search yet.
                    if (colIDs == null)
                    {
                        html += "<tr>\n";
                        html += insertRow(data.rowData[i].rowID, data);
                        html += "</tr>";
                        addID(data.rowData[i].rowID, ref colIDs);
                    }
                    else
                    {
                        for (int j = 0; j < colIDs.Length; j++)
                        {
                            if (data.rowData[i].rowID == colIDs[j])
                            {
                                isFound = true;
                                break;
                            }
                        }
                        if (!isFound)
                        {
                            html += "<tr>\n";
                            html += insertRow(data.rowData[i].rowID, data);
                            html += "</tr>";
                            addID(data.rowData[i].rowID, ref colIDs);
                        }
                    }
                }
                html += "</table>";
            }
            else
                html = insertTab() + "<b>NO DATA WAS RETURNED</b>\n";
            return html;
        }
        /// <summary>
        /// Trace: with the table's widest column being 3 and row 2 holding cells at columns 3 and
        /// 1, buildRow gives [c3, c1] and the padding loop adds an empty c2. The output loop then
        /// looks for column k = 1, 2, 3 in turn and emits c1, c2, c3. If one column has several
        /// entries, the first in the list is used and the extra passes find nothing.
        /// </summary>
        private string insertRow(int rowID, tableData data)
        {
            System.Collections.Generic.List<tmpRow> rows = buildRow(rowID, data);
            System.Collections.Generic.List<int> colIDs = buildRowIDs(rowID, data);
            int maxCol = 0;
            int i = 0;
            int j = 0;
            int k = 1;
            string html = string.Empty;
            tmpRow t = initTmpRow();
            if (rows != null)
            {
                // The widest column is taken over the whole table, not just this row, so every row
                // is padded to the same width and the columns line up.
                maxCol = getMaxCols(data);
                // Only the first pass of this outer loop adds anything; after it, every column
                // from 1 to maxCol is in colIDs.
                for (i = 0; i < rows.Count; i++)
                {
                    for (j = 0; j < maxCol; j++)
                    {
                        if (!colIDs.Contains(j + 1))
                        {
                            colIDs.Add(j + 1);
                            t = initTmpRow();
                            t.Id = j + 1;
                            t.val = insertEmpty();
                            rows.Add(t);
                        }
                    }
                }
                // k advances only when column k is found, and padding guarantees that columns 1 to
                // maxCol exist, so entries with column 0 or below are never output.
                for (j = 0; j < rows.Count; j++)
                {
                    for (i = 0; i < rows.Count; i++)
                    {
                        if (rows[i].Id == k)
                        {
                            html += rows[i].val.Trim() != string.Empty ? rows[i].val.Trim() : "&nbsp;";
                            k++;
                            break;
                        }
                    }
                }
            }
            return html;
        }

        /// <summary>
        /// Array-based counterpart of the padding in insertRow: it appends one empty cell with the
        /// given column number through addTmpRow.
        /// </summary>
        private void addEmptyRow(int id, ref tmpRow[] rows)
        {
            tmpRow t = initTmpRow();
            t.Id = id;
            t.val = insertEmpty();
            addTmpRow(t, ref rows);
        }
        /// <summary>
        /// Largest column number among all cells, or 0 when there are no cells or none is above 0.
        /// </summary>
        private int getMaxCols(tableData rows)
        {
            int max = 0;
            if (rows.rowData != null)
            {
                for (int i = 0; i < rows.rowData.Length; i++)
                {
                    if (rows.rowData[i].colID > max)
                        max = rows.rowData[i].colID;
                }
            }
            return max;
        }
        /// <summary>
        /// Renders each cell of the given row into td markup with its merged style and its
        /// HTML-encoded value, keyed by column number.
        /// </summary>
        private System.Collections.Generic.List<tmpRow> buildRow(int rowID, tableData data)
        {
            System.Collections.Generic.List<tmpRow> rows = new System.Collections.Generic.List<tmpRow>();
            tmpRow t = initTmpRow();
            int i = 0;
            if (data.rowData != null)
            {
                for (i = 0; i < data.rowData.Length; i++)
                {
                    if (data.rowData[i].rowID == rowID)
                    {
                        t = initTmpRow();
                        if (rows.Count == 0)
                        {
                            t.val += "<td nowrap style=\"" + format(data.rowData[i].rowID, data.rowData[i].colID, data) + "\">\n";
                            t.val += parseData(data.rowData[i].dataValue) + "\n";
                            t.val += "</td>\n";
                            t.Id = data.rowData[i].colID;
                            rows.Add(t);
                        }
                        else
                        {
                            t.val += "<td nowrap style=\"" + format(data.rowData[i].rowID, data.rowData[i].colID, data) + "\">\n";
                            t.val += parseData(data.rowData[i].dataValue) + "\n";
                            t.val += "</td>\n";
                            t.Id = data.rowData[i].colID;
                            // List.Contains compares tmpRow by value, so only an entry with the
                            // same column and identical markup is skipped; a different value for
                            // the same column is kept.
                            if (!rows.Contains(t))
                                rows.Add(t);
                        }
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// Distinct column numbers of the row in first-appearance order; insertRow later adds the
        /// padded columns to this list.
        /// </summary>
        private System.Collections.Generic.List<int> buildRowIDs(int rowID, tableData data)
        {
            System.Collections.Generic.List<int> colIDs = new System.Collections.Generic.List<int>();
            if (data.rowData != null)
            {
                for (int i = 0; i < data.rowData.Length; i++)
                {
                    if (data.rowData[i].rowID == rowID)
                    {
                        if (colIDs.Count == 0)
                        {
                            colIDs.Add(data.rowData[i].colID);
                        }
                        else
                        {
                            if (!colIDs.Contains(data.rowData[i].colID))
                            {
                                colIDs.Add(data.rowData[i].colID);
                            }
                        }
                    }
                }
            }
            return colIDs;
        }
        /// <summary>
        /// Grows the array by one element and copies the old contents; the ref parameter lets a
        /// null array be replaced by a new one.
        /// </summary>
        private void addID(int id, ref int[] colIDs)
        {
            if (colIDs == null)
            {
                colIDs = new int[1];
                colIDs[0] = id;
            }
            else
            {
                int[] tmp = new int[colIDs.Length + 1];
                for (int i = 0; i < colIDs.Length; i++)
                {
                    tmp[i] = colIDs[i];
                }
                tmp[colIDs.Length] = id;
                colIDs = tmp;
            }
        }

        private void addTmpRow(tmpRow row, ref tmpRow[] rows)
        {
            if (rows == null)
            {
                rows = new tmpRow[1];
                rows[0] = row;
            }
            else
            {
                tmpRow[] t = new tmpRow[rows.Length + 1];
                for (int i = 0; i < rows.Length; i++)
                {
                    t[i] = rows[i];
                }
                t[rows.Length] = row;
                rows = t;
            }
        }
        /// <summary>
        /// Padding cells carry no style attribute, so row and column formatting is not applied to
        /// them.
        /// </summary>
        private string insertEmpty()
        {
            return "<td nowrap>&nbsp;</td>";
        }
        /// <summary>
        /// Concatenates every matching rule in the order it was added: row-wide (colID -1),
        /// column-wide (rowID -1) and exact-cell rules. In an inline style the last declaration of
        /// a property wins. After setRowColor(2, Red) and then setCellColor(2, 3, Blue), cell (2,
        /// 3) gets background-color: Red; followed by background-color: Blue; and shows blue.
        /// </summary>
        private string format(int rowID, int colID, tableData data)
        {
            string format = string.Empty;
            if (data.cellFormat != null)
            {
                for (int i = 0; i < data.cellFormat.Length; i++)
                {
                    if (data.cellFormat[i].rowID == rowID && data.cellFormat[i].colID == -1)
                    {
                        format += " " + data.cellFormat[i].formatValue + " ";
                    }
                    else if (data.cellFormat[i].colID == colID && data.cellFormat[i].rowID == -1)
                    {
                        format += " " + data.cellFormat[i].formatValue + " ";
                    }
                    else if (data.cellFormat[i].colID == colID && data.cellFormat[i].rowID == rowID)
                    {
                        format += " " + data.cellFormat[i].formatValue + " ";
                    }
                }
            }
            return format;
        }
        /// <summary>
        /// The file goes under GetReportPath() plus Temp, which is created if missing. The report
        /// name runs straight into the unpadded day number with no separator, and the other date
        /// and time parts follow with underscores. If a file of that name already exists, which
        /// happens within the same second, nothing is written or opened.
        /// </summary>
        public void showHTMLReport()
        {
            if (mHTML != string.Empty)
            {
                string tempPath = string.Empty;
                tempPath = JalvaVel.SdlCache.GetReportPath();
                if (!System.IO.Directory.Exists(tempPath + "Temp"))
                    System.IO.Directory.CreateDirectory(tempPath + "Temp");
                tempPath = tempPath + "Temp" + System.IO.Path.DirectorySeparatorChar + mReportName;
                tempPath = tempPath + System.DateTime.Now.Day.ToString() + "_";
                tempPath = tempPath + System.DateTime.Now.Month.ToString() + "_";
                tempPath = tempPath + System.DateTime.Now.Year.ToString() + "_";
                tempPath = tempPath + System.DateTime.Now.Hour.ToString() + "_";
                tempPath = tempPath + System.DateTime.Now.Minute.ToString() + "_";
                tempPath += System.DateTime.Now.Second.ToString();
                tempPath += ".html";
                if (!System.IO.File.Exists(tempPath))
                {
                    using (System.IO.StreamWriter sw = System.IO.File.CreateText(tempPath))
                        sw.WriteLine(mHTML);
                    // The path is wrapped in quotes so that a name with spaces reaches the browser
                    // as one argument.
                    System.Diagnostics.Process.Start("iexplore.exe", "\"" + tempPath + "\"");
                }
            }
        }
        /// <summary>
        /// Null and empty input both give an empty string; any other text is HTML-encoded, so
        /// a&lt;b becomes a&amp;lt;b.
        /// </summary>
        private string parseData(string val)
        {
            string s = string.Empty;
            if (val != null)
                if (val != string.Empty)
                    s = System.Net.WebUtility.HtmlEncode(val);
            return s;
        }
    }
}
