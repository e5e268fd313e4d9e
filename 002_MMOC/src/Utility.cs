/*
 * Stores per-element tracer concentration values and a list of measurement records, and adds
 * static WinForms helpers: keypress filters for numeric input, DataGridView row numbering and
 * clipboard copy/paste, lognormal moment conversions, and a reader for a four-block
 * material-property file. tracerClass is constructed with an element count and a generator count,
 * and its measurement list is edited by index while measureCount is kept in step by hand. The
 * Utility members keep no state except the shared delimiters array, which importRandomMat uses to
 * split lines; that method fills arrays owned by the caller and reports success with a bool.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using System.Drawing;
using System.Globalization;

namespace MMOC
{
	// Class that take care of the tracer concentration calculations
	[Serializable]
	public class tracerClass
	{
		/// <summary>
		/// One boxed float per element, starting at 0.0f. getDnapl unboxes to float, so each stored
		/// value must be a float and not a double.
		/// </summary>
		private ArrayList Dnapl;
		/// <summary>
		/// Mirrors Measurements.Count and is only changed by addmeasurement and deletemeasurement.
		/// </summary>
		private short measureCount;
		private float kn;
		private ArrayList Measurements = new ArrayList();
		public bool estn=true;
		public bool estdnapl=true;
        /// <summary>
        /// This initializer is replaced in the constructor.
        /// </summary>
        public ArrayList tracerRan = new ArrayList();

        public tracerClass(int i, int k)
		{
			// A fixed seed gives the same seed sequence on every construction, so generator j gets
			// the same seed from one run to the next.
			Random myrand = new Random(78773);
			Dnapl = new ArrayList();
			tracerRan = new ArrayList();

            randomGen ran;
            int j;
			//initialize randm generators
			for (j = 0; j < k; j++)
			{
				ran = new randomGen();
				ran.Randomseed = myrand.Next();
				tracerRan.Add(ran);
			}
			// initialize dnapl concentration.
			for (j = 0; j < i; j++)
			{
                // The f suffix matters because getDnapl casts the boxed value straight to float.
                Dnapl.Add(0.0f);
			}
			measureCount = 0;
		}

		public float getDnapl(int i)
		{
			// Throws ArgumentOutOfRangeException when i is not below the element count passed to
			// the constructor.
			return (float)Dnapl[i];
		}

		public void setDnapl(int i, float dd)
		{
            // Only replaces an existing slot; the list never grows here.
            Dnapl[i] = dd;
		}

		public void addmeasurement(int nn, float dd, float cd)
		{
			// add a measurement
			traceMeasurement mymeasurement;
            mymeasurement = new traceMeasurement();
            mymeasurement.ElementNumber = nn;
            mymeasurement.n = dd;
            mymeasurement.dnapl = cd;
            Measurements.Add(mymeasurement);
			// The count goes up only after Add succeeds, so both stay equal.
			measureCount = (short)(measureCount + 1);
		}

		public int getMeasurementNum(int i)
		{
			traceMeasurement mymeasurement;
			mymeasurement = (traceMeasurement)Measurements[i];
			return mymeasurement.ElementNumber;
		}

		public float getmeasurementn(int i)
		{
			traceMeasurement mymeasurement;
			mymeasurement = (traceMeasurement)Measurements[i];
			return mymeasurement.n;
		}

		public float getmeasurementdnapl(int i)
		{
			traceMeasurement mymeasurement;
			mymeasurement = (traceMeasurement)Measurements[i];
			return mymeasurement.dnapl;
		}

		public void deletemeasurement(int i)
		{
			// delete a measurement
			Measurements.RemoveAt(i);
			// Decrementing after RemoveAt means an invalid index throws before the count changes.
			measureCount = (short)(measureCount - 1);
		}

		public void changemeasurement(int nn, float dd, float cd)
		{
			traceMeasurement mymeasurement;
            // Here nn is a list position, not an element number as in addmeasurement.
            mymeasurement = (traceMeasurement)Measurements[nn];
            mymeasurement.n = dd;
            mymeasurement.dnapl = cd;
            // Storing the record back keeps the edit whether traceMeasurement is a value type or a
            // reference type.
            Measurements[nn] = mymeasurement;
		}

		public short getMeasureCount
		{
			get { return measureCount; }
		}

		public float getKN
		{
			get{return kn;}
            set{ kn = value;}
		}
	}

	public static class Utility
	{

        public static void floatkey(object sender, KeyPressEventArgs e)
        {
            // Separators are compared as strings because a culture's separator can be longer than
            // one character, and such a separator never matches a single key. Keys are checked one
            // at a time, so text such as "1-2" still gets through and must be validated later.
            System.Globalization.NumberFormatInfo numberFormatInfo = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
            string decimalSeparator = numberFormatInfo.NumberDecimalSeparator;
            string groupSeparator = numberFormatInfo.NumberGroupSeparator;
            string negativeSign = numberFormatInfo.NegativeSign;

            string keyInput = e.KeyChar.ToString();

            // Setting Handled to true drops the character. Every branch that does not set it lets
            // the key through.
            if (Char.IsDigit(e.KeyChar))
            {
                // Digits are OK
            }
            else if (keyInput.Equals(groupSeparator) || keyInput.Equals(negativeSign))
            {
                // Group separator and negative sign are OK
            }
            else if (e.KeyChar == '\b')
            {
                // Backspace key is OK
            }
            else if (keyInput.Equals(decimalSeparator))
            {
                // Decimal separator is OK
            }
            else
            {
                // Consume this invalid key
                e.Handled = true;
            }
        }

        public static void integerkey(object sender, KeyPressEventArgs e)
        {
            // No sign or separator is accepted, so negative numbers cannot be typed.
            if (Char.IsDigit(e.KeyChar))
            {
                // Digits are OK
            }
            else if (e.KeyChar == '\b')
            {
                // Backspace key is OK
            }
            else
            {
                // Consume this invalid key
                e.Handled = true;
            }
        }

		//---------------------------------------------------------------------
		//---------------------------------------------------------------------
		//	Helper functions for the gridview control
		//---------------------------------------------------------------------
		//---------------------------------------------------------------------

		//---------------------------------------------------------------------
		//	Draws the row number in the row header of a dataview
		//---------------------------------------------------------------------
        public static void RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
		{
            // The using block disposes the brush after each row is painted.
            using (SolidBrush b = new SolidBrush(Color.Black))
			{
                // RowIndex is zero-based, so adding 1 labels rows from 1. The text is offset 15
                // and 4 pixels into the row, and the grid's font is used when the row style has
                // none.
                e.Graphics.DrawString((e.RowIndex + 1).ToString(),
                e.InheritedRowStyle.Font ?? ((DataGridView)sender).Font, b, e.RowBounds.Location.X + 15,
                e.RowBounds.Location.Y + 4);

            }
		}

		//----------------------------------------------------------------------
		//	This function copies a view to the system clipboard
		//----------------------------------------------------------------------
        public static void CopyToClipboard(object sender)
        {
            // Copy to clipboard the selected cells.
            DataObject dataObj = ((DataGridView)sender).GetClipboardContent();
            // When there is no content, the clipboard is left as it was.
            if (dataObj != null)
                Clipboard.SetDataObject(dataObj);
        }

        // Paste from the clipboard
        public static void PasteClipboard(object sender)
        {
            // Only FormatException is caught. An InvalidCastException from ChangeType, or a
            // missing current cell, still reaches the caller.
            try
            {
                DataGridView dataGridView = (DataGridView)sender;
                string s = Clipboard.GetText();

                // The text is split on '\n' and each '\r' is stripped later, so both LF and CRLF
                // text paste the same way. A trailing newline yields an empty last line, which
                // ends the loop.
                string[] lines = s.Split('\n');

                // Pasting starts at the current cell and fills rightward and downward.
                int iRow = dataGridView.CurrentCell.RowIndex,
                   iCol = dataGridView.CurrentCell.ColumnIndex;

                DataGridViewCell oCell;

                foreach (string line in lines)
                {
                    // Stops at the first empty line or below the last row. No rows are added.
                    if (iRow < dataGridView.RowCount && line.Length > 0)
                    {

                        string[] sCells = line.Split('\t');
                        int col = 0;
                        for (int i = 0; i < sCells.GetLength(0); ++i)
                        {

                            // Each tab-separated field goes into the next visible column at or
                            // after col. For example, with iCol=1 and column 2 hidden, "a\tb" puts
                            // a in column 1 and b in column 3. Fields past the last column are
                            // dropped.
                            for (int j = col; j < dataGridView.ColumnCount - iCol; j++)
                                if (dataGridView.Columns[iCol + j].Visible)
                                {
                                    oCell = dataGridView[iCol + j, iRow];
                                    // The text is converted to the cell's own value type. Rows
                                    // pasted before a FormatException keep their new values.
                                    oCell.Value = Convert.ChangeType(
                                        sCells[i].Replace("\r", ""), oCell.ValueType);
                                    col = j + 1;
                                    break;
                                }

                        }
                        iRow++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (FormatException)
            {
                MessageBox.Show("The data you pasted is in the wrong format for the cell");
            }
        }

        const char delimiter0 = ' ';
        const char delimiter1 = '\t';
        const char delimiter2 = ',';
        /// <summary>
        /// Space, tab and comma are the separators. Used with RemoveEmptyEntries, a run of them
        /// counts as one.
        /// </summary>
        public static char[] delimiters = { delimiter0, delimiter1, delimiter2 };

        /// <summary>
        /// Uses varln = ln(1 + var/mean²) and meanln = ln(mean) − varln/2, which needs mean &gt; 0.
        /// For example, mean 1 and var 1 give varln ≈ 0.693 and meanln ≈ −0.347.
        /// </summary>
        public static void getlnmv(float mean, float var, ref float meanln,
                            ref float varln)
        {
            // get the ln mean and ln variance from mean and variance
            varln = (float)Math.Log((var / mean / mean + 1));
            meanln = (float)Math.Log(mean) - varln / 2;
        }

        /// <summary>
        /// Inverse of getlnmv. With meanln −0.347 and varln 0.693, mean = e^0 = 1 and var = 1·(2−1)
        /// = 1, which round-trips the example above.
        /// </summary>
        public static void getmv(ref float mean, ref float var, float meanln,
                                        float varln)
        {
            // get the mean and variance from ln mean and ln variance
            mean = (float)Math.Exp(meanln + varln / 2);
            // Uses the mean just computed, so this line must come after the one above it.
            var = (float)mean * mean * (float)(Math.Exp(varln) - 1d);
        }

        //====================================================================
        //===================================================================
        //	This function reads in a random material property file
        //	and fills the property array and the material ids.
        //===================================================================
        //===================================================================
        public static bool importRandomMat(IWin32Window win, string fname, ref float[,] prop, ref byte[] idm, int nele)
        {

            // show busy dialog
            waitdia dlg = new waitdia();
            // The busy dialog is disposed on every return path.
            dlg.Show();

            StreamReader sr1 = null;
            try
            {
                sr1 = File.OpenText(fname);
                string[] values;
                // The first line holds the element count declared by the file. ToInt16 throws on
                // counts above 32767, and the catch block then returns false.
                int range = Convert.ToInt16(sr1.ReadLine());
                int extra = 0; // lines of each block past the model's elements, skipped
                DialogResult result;
                // The No button is the default, so pressing Enter cancels the import.
                if (range != nele)
                {
                    result = MessageBox.Show(win, "Number of elements doesn't match your model.  \n Do you want to proceed?",
                                "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                                MessageBoxDefaultButton.Button2);
                    if (result == DialogResult.Yes)
                    {
                        // A larger file is truncated to nele elements, with the surplus lines of
                        // each block skipped. A smaller file keeps its own count, so prop columns
                        // past it stay untouched.
                        if (range > nele) { extra = range - nele; range = nele; }
                    }
                    else
                    {
                        // close busy dialog
                        sr1.Close();
                        dlg.Dispose();
                        return false;
                    }
                }

                int i=0;
                // The file is read as four consecutive blocks of one line per element it declares.
                // The first range lines of each carry four values, written into rows 0-3, 4-7,
                // 8-11 and 12-15 of prop.
                while (i < range)
                {

                    values = sr1.ReadLine().Split(delimiters,
                                                        StringSplitOptions.RemoveEmptyEntries);
                    // Values are parsed with the current culture. A line with fewer than four
                    // values throws and aborts the import.
                    prop[0, i] = Convert.ToSingle(values[0]);
                    prop[1, i] = Convert.ToSingle(values[1]);
                    prop[2, i] = Convert.ToSingle(values[2]);
                    prop[3, i] = Convert.ToSingle(values[3]);
                    i = i + 1;
                }

                // Skipping the surplus lines keeps the next block aligned with element 0.
                for (int s = 0; s < extra; s++) sr1.ReadLine();
                int j=0;
                while (j < range)
                {
                    values = sr1.ReadLine().Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                    prop[4, j] = Convert.ToSingle(values[0]);
                    prop[5, j] = Convert.ToSingle(values[1]);
                    prop[6, j] = Convert.ToSingle(values[2]);
                    prop[7, j] = Convert.ToSingle(values[3]);
                    // The fifth value on each line of the second block is the material id. Values
                    // above 255 make ToByte throw.
                    idm[j] = Convert.ToByte(values[4]);
                    j = j + 1;
                }

                for (int s = 0; s < extra; s++) sr1.ReadLine();
                int k=0;
                while (k < range)
                {
                    values = sr1.ReadLine().Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                    prop[8, k] = Convert.ToSingle(values[0]);
                    prop[9, k] = Convert.ToSingle(values[1]);
                    prop[10, k] = Convert.ToSingle(values[2]);
                    prop[11, k] = Convert.ToSingle(values[3]);
                    k = k + 1;
                }

                for (int s = 0; s < extra; s++) sr1.ReadLine();
                int l = 0;
                while (l < range)
                {
                    values = sr1.ReadLine().Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                    prop[12, l] = Convert.ToSingle(values[0]);
                    prop[13, l] = Convert.ToSingle(values[1]);
                    prop[14, l] = Convert.ToSingle(values[2]);
                    prop[15, l] = Convert.ToSingle(values[3]);
                    l = l + 1;
                }
                // prop needs at least 16 rows and range columns, and idm needs range entries.
                sr1.Close();
            }
            catch
            {

                // Any failure lands here, including a missing file, a short line, a parse error,
                // or running out of lines (ReadLine returns null). prop and idm may already be
                // partly overwritten by then.
                MessageBox.Show(win, "Cannot import material file", "Warning",
                                  MessageBoxButtons.OK, MessageBoxIcon.Warning);
                if (sr1 != null) sr1.Close();
                // close busy dialog
                dlg.Dispose();
                return false;
            }
            // close busy dialog
            dlg.Dispose();
            // Success is reported only after all four blocks have been read.
            return true;
        }

	}
}
