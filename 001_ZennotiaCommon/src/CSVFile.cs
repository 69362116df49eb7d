using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Zennotia.Common
{
    /// <summary>
    /// The class is for parsing CSV formated string. A standard CSV file contains
    /// a set of white spaces delimitered texts, the delimiter is comma, the containers
    /// for texts are quotes, and quotes as the inside text needs to be escaped as
    /// double quotes.
    /// </summary>
    public class CSVFile
    {
        /// <summary>
        /// Quote and separator are always one-character strings. The setters enforce this, and the
        /// parser compares single characters with Substring(..., 1) and skips separators with +1.
        /// </summary>
        private string quote = "\"";
        /// <summary>
        /// Get or set the quote string used for CSV. By default it is '\"'.
        /// </summary>
        public string Quote
        {
            get { return this.quote; }
            set
            {
                if (value.Length != 1)
                {
                    throw new System.ArgumentException("Quote for CSV file format must be exactly 1 character.");
                }
                this.quote = value;
            }
        }
        
        private string separator = ",";
        /// <summary>
        /// Get or set the sparator for tokens in each line.
        /// </summary>
        public string Separator
        {
            set
            {
                if (value.Length != 1)
                {
                    throw new System.ArgumentException("Separator for CSV file format must be exactly 1 character.");
                }
                this.separator = value;
            }
            get { return this.separator; }
        }


        /// <summary>
        /// A format string used with String.Format() when synthesize a CSV tuple
        /// from a set of objects, the objects must be IFormattable ones.
        /// </summary>
        public string ItemFormatString
        {
            get { return this.itemFormatString; }
            set { this.itemFormatString = value; }
        }

        /// <summary>
        /// A format provider used with String.Format() when synthesize
        /// a CSV tuple from a set of object, the objects must be IFormattable ones.
        /// </summary>
        public IFormatProvider ItemFormatProvider
        {
            get { return this.itemFormatProvider; }
            set { this.itemFormatProvider = value; }
        }

        /// <summary>
        /// Default constructor, commas and double quotes are added as default
        /// sparator and quote.
        /// </summary>
        public CSVFile()
        {
        }
        /// <summary>
        /// Override constructor with given sparator.
        /// </summary>
        public CSVFile(string separator)
        {
            this.Separator = separator;
        }

        /// <summary>
        /// Override constructor with given separator and quote.
        /// </summary>
        public CSVFile(string separator, string quote)
        {
            this.Separator = separator;
            this.Quote = quote;
        }


        /// <summary>
        /// Synthesize a row of CSV string from given 2 objects
        /// </summary>
        public string ToCSVRow(object el1, object el2)
        {
            object[] row = new object[2];
            row[0] = el1;
            row[1] = el2;
            return this.ToCSVRow(row);
        }

        /// <summary>
        /// Creat a csv string from a row of elements. Input object are converted to
        /// string by Object.ToString(). If the syntactic string contains separator
        /// character, quote character, or any white spaces, quote string will be granted
        /// and all quote string as in body text will be scaped as double quotes.
        /// </summary>
        /// <param name="row">A row of elements to be converted into csv string.</param>
        /// <returns>A csv string synathsized with the row of input objects</returns>
        /// <exception cref="ArgumentException">Occurred when Separator.Length != 1 or Quote.Length != 1</exception>
        public string ToCSVRow(System.Collections.IEnumerable row)
        {
            System.Text.StringBuilder csv = new System.Text.StringBuilder();
            foreach (object obj in row)
            {
                csv.Append(this.ToCSVElement(obj));
                csv.Append(this.Separator);
            }

            //get sperator's length
            int spLen = this.Separator.Length;
            // Drops the separator appended after the last element; for example, a and b give
            // "a,b," and then "a,b". An empty row gives an empty string.
            if (csv.Length > 0) csv.Remove(csv.Length - spLen, spLen);

            return csv.ToString();
        }

        /// <summary>
        /// Convert a two dimension object set into a CSV file string. Every objects are called
        /// Object.ToString() to generate strings.
        /// </summary>
        /// <param name="table">the table need to be converted.</param>
        /// <returns>a CSV separated string containing current table content</returns>
        public string ToCSV(System.Collections.IEnumerable table)
        {
            System.Text.StringBuilder csv = new System.Text.StringBuilder();

            foreach (System.Collections.IEnumerable row in table)
            {
                csv.Append(this.ToCSVRow(row));
                // Every row, including the last, ends with "\n" only.
                csv.Append("\n");
            }

            return csv.ToString();
        }

        /// <summary>
        /// Synthesize a CSV element from given object. If the textual form of the given 
        /// object is a IFormattable, format string and format provider will be used to 
        /// get the texual form of the object.
        /// </summary>
        public string ToCSVElement(object obj)
        {
            //empty, null, or non-formattable object
            string s = obj as string;
            if (s == null && obj != null)
            {
                // ItemFormatString and ItemFormatProvider are null unless set, which gives the
                // value's general format under the current culture.
                IFormattable itemFormattable = obj as IFormattable;
                if (itemFormattable == null)
                    s = obj.ToString();
                else
                    s = itemFormattable.ToString(this.ItemFormatString, this.ItemFormatProvider);
            }

            return this.ToCSVElement(s);
        }

        /// <summary>
        /// Synthesize a CSV element from given string.
        /// </summary>
        public string ToCSVElement(string s)
        {
            if (String.IsNullOrEmpty(s))
            {
                // Null or empty becomes two quotes, so an empty field is still written explicitly.
                // The parser reads "" back as an empty string.
                return this.Quote + this.Quote;
            }

            // Whitespace forces quoting because the parser trims whole lines and the whitespace
            // around unquoted fields, so leading or trailing spaces would be lost. For example, he
            // said "hi" becomes "he said ""hi""".
            if (s.IndexOf(this.Quote) >= 0 || s.IndexOf(this.Separator) >= 0 || Utilities.HasWhiteSpace(s))
            {
                return this.Quote + s.Replace(this.Quote, this.Quote + this.Quote) + this.Quote;
            }

            return s;
        }

        /// <summary>
        /// Given a CSV text file, parse the file and output arrays of elements
        /// </summary>
        /// <returns>Parsed csv file, each row is a string array and the table is an arraylist.</returns>
        public ArrayList ParseFile(string fileName, out ArrayList errorMessages)
        {
            try
            {
                // On success, ParseReader closes the reader and its file stream. If the open
                // fails, the result is null rather than an empty list, and the exception text is
                // the only error message.
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);
                return this.ParseReader(sr, out errorMessages);
            }
            catch (Exception e)
            {
                errorMessages = new ArrayList();
                errorMessages.Add(e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Parse input csv string.
        /// </summary>
        /// <param name="input">Source csv string.</param>
        /// <returns>Parsed csv file, each row is a string array and the table is an arraylist</returns>
        public ArrayList ParseString(string input, out ArrayList errorMessages)
        {
            System.IO.StringReader reader = new System.IO.StringReader(input);
            return this.ParseReader(reader, out errorMessages);
        }

        /// <summary>
        /// Parse a reader, and output parsed result.
        /// </summary>
        public ArrayList ParseReader(System.IO.TextReader reader, out ArrayList errorMessages)
        {
            // errorMessages is never null on return. A line with a syntax error is reported and
            // skipped while the other lines are kept. An exception ends parsing but keeps the rows
            // read so far. The reader is closed in every case.
            errorMessages = new ArrayList();
            ArrayList table = new ArrayList();
            try
            {
                //start parsing
                int lineNumber = 0;
                while (reader.Peek() != -1)
                {
                    // Blank lines are counted too, so the reported number matches the physical
                    // line.
                    lineNumber++;

                    string line = reader.ReadLine();
                    // Each line is parsed on its own, so a quoted field cannot span lines.
                    line = line.Trim();
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    else
                    {
                        string errorMessage = "";
                        ArrayList row = this.ParseOneLine(line, out errorMessage);
                        if (errorMessage.Length > 0)
                        {
                            string message = "Line#: " + Convert.ToString(lineNumber) + "\t" + errorMessage;
                            errorMessages.Add(message);
                        }
                        else
                        {
                            table.Add(row);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                errorMessages.Add(e.ToString());
            }
            finally
            {
                reader.Close();
            }

            return table;
        }


        /// <summary>
        /// Parse a string into a row string tokens.
        /// </summary>
        /// <param name="line">Source string to be parsed.</param>
        /// <param name="errorMessage">syntactic error message.</param>
        public ArrayList ParseOneLine(string line, out string errorMessage)
        {
            ArrayList tokens = new ArrayList();
            errorMessage = "";
            bool hasMoreSeprator = false;
            // Parsing stops at the first error; ParseReader then drops the whole row.
            while(line.Length > 0 && errorMessage.Length == 0)
            {
                string token = this.TrimAField(ref line, out errorMessage, out hasMoreSeprator);
                if (errorMessage.Length == 0) tokens.Add(token);            

                line = line.TrimStart(null);
            }

            // hasMoreSeprator reflects only the last field, so a trailing separator yields a final
            // empty field: "a,b," gives a, b and an empty string.
            if (hasMoreSeprator && errorMessage.Length == 0)
            {
                tokens.Add(String.Empty);
            }
            
            return tokens;
        }


        #region Private Methods
        /// <summary>
        /// Return a field from the head of the string buffer and clear the returned field from the buffer.
        /// </summary>
        /// <param name="buffer">the string buffer.</param>
        /// <param name="errorMessage">syntactic error message</param>
        /// <param name="hasMoreSeparator">indicates if there are still more separator tokens in current string buffer.</param>
        private string TrimAField(ref string buffer, out string errorMessage, out bool hasMoreSeparator)
        {
            hasMoreSeparator = false;

            int nextPos;
            string field = GetAField(buffer, out nextPos, out errorMessage);
            // nextPos is the separator's index; skipping past it with +1 relies on the
            // one-character separator.
            if (nextPos != -1)
            {
                hasMoreSeparator = true;
                buffer = buffer.Substring(nextPos + 1);
            }
            else
            {
                buffer = String.Empty;
            }

            return field;
        }


        /// <summary>
        /// Get a field from head of the string.
        /// </summary>
        /// <param name="buffer">the source string to be parsed.</param>
        /// <param name="nextPos">the position where the separator ends.</param>
        /// <param name="errorMessage">the output synthetic error messages.</param>
        /// <returns>the csv token which is extracted from the head of input string.</returns>
        private string GetAField(string buffer, out int nextPos, out string errorMessage)
        {
            nextPos = -1;
            errorMessage = "";

            if (buffer.Length == 0)
            {
                nextPos = -1;
                return String.Empty;
            }

            string token;
            // start with quotes
            if (buffer.StartsWith(this.Quote))
            {
                // The search for the closing quote starts after the opening one.
                int rightQuotePos = 1;

                bool foundRightQuote = false;
                while (!foundRightQuote)
                {
                    rightQuotePos = buffer.IndexOf(this.Quote, rightQuotePos);
                    if (rightQuotePos == -1)
                    {
                        errorMessage = "Unmatched quotes.";
                        return String.Empty;
                    }

                    // Two quotes in a row are an escaped quote, so both are skipped. For "a""b",c
                    // the quotes at 2 and 3 are skipped and the quote at 5 closes the field.
                    if (rightQuotePos+1 < buffer.Length
                        && buffer.Substring(rightQuotePos+1, 1) == this.Quote)
                    {
                        rightQuotePos +=2;
                    }
                    else
                    {
                        foundRightQuote = true;
                    }
                }

                nextPos = buffer.IndexOf(this.Separator, rightQuotePos);
                // Only whitespace may sit between the closing quote and the next separator, or the
                // end of the line after the last field.
                int extraEnd = (nextPos >= 0) ? nextPos : buffer.Length;
                if (extraEnd != (rightQuotePos + 1) )
                {
                    string extraChars = buffer.Substring(rightQuotePos + 1, extraEnd - rightQuotePos - 1);
                    extraChars = extraChars.Trim();
                    if (extraChars.Length > 0)
                    {
                        errorMessage = "Extra charaters after right quote.";
                        nextPos = -1;
                        token = "";
                    }
                }
                
                // The token is the text between the quotes with doubled quotes collapsed, so
                // "a""b" gives a"b.
                token = buffer.Substring(1, rightQuotePos-1);
                token = token.Replace(this.Quote + this.Quote, this.Quote);
            }
            else
            {
                //wihtout matching quotes (unquoted field)
                int nextSperatorPos = buffer.IndexOf(this.Separator);
                if (nextSperatorPos < 0)
                {
                    nextPos = -1;
                    // Leading whitespace was already removed by the caller's trims; only trailing
                    // whitespace before a separator is trimmed here.
                    token = buffer;
                }
                else
                {
                    nextPos = nextSperatorPos;
                    token = buffer.Substring(0, nextSperatorPos);
                    token = token.TrimEnd(null);
                }

                // Values containing a quote must be written quoted, as ToCSVElement does.
                if (token.IndexOf(this.Quote) >= 0)
                {
                    errorMessage = "Unquoted quote detected.";
                    nextPos = -1;
                    token = "";
                }
            }

            return token;
        }
        #endregion

        private string itemFormatString;
        private IFormatProvider itemFormatProvider;
    }
}
