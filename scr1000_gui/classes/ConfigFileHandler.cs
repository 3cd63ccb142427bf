/*
 * Loads and saves lists of OzConfigParam as comma-separated text lines in Windows-1252 encoding,
 * one parameter per line. Read and Write both call Open first, which only checks that the file
 * exists. Read stops on a missing file, while Write accepts a missing file and creates it. Neither
 * method throws: each exception raised while parsing or writing is caught and returned in the
 * Error struct as FILE_READ_FAILED or FILE_WRITE_FAILED, with the exception message. Write emits
 * its twelve fields in the column order that Read parses.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;

namespace scr1000_gui.classes
{
    public static class ConfigFileHandler
    {
        /// <summary>
        /// Outcome codes carried in Error.Id; NONE means the call succeeded.
        /// </summary>
        public enum ErrorTypes
        {
            NONE,
            FILE_MISSING,
            FILE_WRITE_FAILED,
            FILE_READ_FAILED
        }

        /// <summary>
        /// Result of Read and Write; errString holds a readable message and stays null when Id is
        /// NONE.
        /// </summary>
        public struct Error
        {
            public ErrorTypes Id;
            public string errString;
        }

        /// <summary>
        /// Parses the file into a fresh list assigned to parms; when the file is missing, parms is
        /// left untouched and FILE_MISSING is returned. Parsing stops at the first bad line, so on
        /// FILE_READ_FAILED parms holds only the parameters from earlier lines, and errString names
        /// the field index and the 1-based line number.
        /// </summary>
        public static Error Read(string fileName, ref List<OzConfigParam> parms)
        {
            Error e = Open(fileName);
            if (e.Id == ErrorTypes.NONE)
            {
                string s; // temporary variables
                string[] fields;
                int i;
                UInt32 u;
                decimal d;
                // Code page 1252 matches the encoding Write uses.
                StreamReader r = new StreamReader(fileName, Encoding.GetEncoding(1252));
                parms = new List<OzConfigParam>();
                OzConfigParam p;
                int lineCount = 0;
                try
                {
                    while (!r.EndOfStream)
                    {
                        // Counted before any filtering, so error messages refer to the physical
                        // line in the file, including blank and skipped lines.
                        lineCount++;
                        s = r.ReadLine();
                        // Only lines starting with a digit are parsed; blank lines and lines
                        // starting with any other character, such as text notes, are skipped
                        // without error.
                        if (s.Trim().Length > 0 && Decimal.TryParse(s.Substring(0, 1), out d)) // first char is a number
                        {
                            fields = s.Split(',');
                            // Ten fields are required; password and ShowHex are optional, and when
                            // absent they keep whatever the OzConfigParam constructor set. For
                            // example "3,1,Gain,Amp gain,dB,1.5,1.0,0,10,2" gives PID 3, data type
                            // 1, value 1.5, default 1.0, range 0 to 10 and access level 2.
                            if (fields.Length >= 10) // Optional 11th and 12th parameters
                            {
                                // The PID is parsed as Int32 and then narrowed to UInt16 for the
                                // constructor.
                                if (Int32.TryParse(fields[0].Trim(), out i)) p = new OzConfigParam((UInt16)i);
                                else throw new Exception("Invalid PID (0) on line " + lineCount.ToString());
                                if (Int32.TryParse(fields[1].Trim(), out i)) p.DataType = (OzDataTypes)i;
                                else throw new Exception("Invalid DataType (1) on line " + lineCount.ToString());
                                p.Name = fields[2].Trim();
                                p.Description = fields[3].Trim();
                                p.Units = fields[4].Trim();
                                // Decimals use the invariant culture, so a point is the separator
                                // whatever the system settings; the file value initialises both
                                // NewValue and TargetValue.
                                if (Decimal.TryParse(fields[5].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out d)) p.NewValue = p.TargetValue = d;
                                else throw new Exception("Invalid Value (5) on line " + lineCount.ToString());
                                if (Decimal.TryParse(fields[6].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out d)) p.DefaultValue = d;
                                else throw new Exception("Invalid Default Value (6) on line " + lineCount.ToString());
                                if (Decimal.TryParse(fields[7].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out d)) p.MinValue = d;
                                else throw new Exception("Invalid Min Value (7) on line " + lineCount.ToString());
                                if (Decimal.TryParse(fields[8].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out d)) p.MaxValue = d;
                                else throw new Exception("Invalid Max Value (8) on line " + lineCount.ToString());
                                if (Int32.TryParse(fields[9].Trim(), out i)) p.AccessLevel = (OzAccessLevel)i;
                                else throw new Exception("Invalid Access Level (9) on line " + lineCount.ToString());
                                if (fields.Length >= 11)
                                {
                                    if (UInt32.TryParse(fields[10].Trim(), out u)) p.Password = u;
                                    else throw new Exception("Invalid Password (10) on line " + lineCount.ToString());
                                }
                                if (fields.Length >= 12)
                                {
                                    s = fields[11].Trim();
                                    // Accepts true or false in any letter case, or 1 and 0, which
                                    // covers the True and False text that Write produces.
                                    if ((s.ToLower() == "true") || (s == "1")) p.ShowHex = true;
                                    else if ((s.ToLower() == "false") || (s == "0")) p.ShowHex = false;
                                    else throw new Exception("Invalid Show Hex (11) on line " + lineCount.ToString());
                                }
                                parms.Add(p);
                            }
                            else throw new Exception("Missing fields on line " + lineCount.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends up here, including those thrown above for bad fields, and
                    // its message becomes errString.
                    e.Id = ErrorTypes.FILE_READ_FAILED;
                    e.errString = ex.Message;
                }
                // Reached after both success and failure.
                r.Close();
            }
            return e;
        }

        /// <summary>
        /// Writes every parameter, overwriting any existing file; a missing file is not an error
        /// here because StreamWriter creates it.
        /// </summary>
        public static Error Write(string fileName, List<OzConfigParam> parms)
        {
            Error e = Open(fileName);
            if ((e.Id == ErrorTypes.NONE) || (e.Id == ErrorTypes.FILE_MISSING)) // ignore FILE_MISSING error
            {
                // Replaces the FILE_MISSING result, so a successful write returns NONE.
                e = new Error(); // clear error
                e.Id = ErrorTypes.NONE;
                e.errString = null;
                string s; // temporary variables
                string[] fields;
                StreamWriter w = null;
                try
                {
                    w = new StreamWriter(fileName, false, Encoding.GetEncoding(1252));
                    foreach (OzConfigParam p in parms)
                    {
                        // Twelve fields, always including password and ShowHex, in the column
                        // order Read parses.
                        fields = new string[12];
                        fields[0] = p.PID.ToString();
                        fields[1] = ((int)p.DataType).ToString();
                        fields[2] = p.Name;
                        fields[3] = p.Description;
                        fields[4] = p.Units;
                        // Decimals are written and parsed with a point, whatever the current culture.
                        fields[5] = p.NewValue.ToString(CultureInfo.InvariantCulture);
                        fields[6] = p.DefaultValue.ToString(CultureInfo.InvariantCulture);
                        fields[7] = p.MinValue.ToString(CultureInfo.InvariantCulture);
                        fields[8] = p.MaxValue.ToString(CultureInfo.InvariantCulture);
                        fields[9] = ((int)p.AccessLevel).ToString();
                        fields[10] = p.Password.ToString();
                        // bool.ToString gives True or False, which Read accepts
                        // case-insensitively.
                        fields[11] = p.ShowHex.ToString();
                        s = "";
                        foreach (string t in fields) s += t + ",";
                        // Drops the comma appended after the last field.
                        s = s.Substring(0, s.Length - 1);
                        s.Trim();
                        w.WriteLine(s);
                    }
                }
                catch (Exception ex)
                {
                    // Failures while creating the file or writing any line are reported here;
                    // parameters after the failing one are not written.
                    e.Id = ErrorTypes.FILE_WRITE_FAILED;
                    e.errString = ex.Message;
                    if (w != null) w.Close();
                }
                if (w != null) w.Close();
            }
            return e;
        }

        /// <summary>
        /// Only checks existence and opens nothing; the caller decides whether FILE_MISSING
        /// matters.
        /// </summary>
        private static Error Open(string fileName)
        {
            Error e = new Error();
            e.Id = ErrorTypes.NONE;
            e.errString = null;
            if (File.Exists(fileName) == false)
            {
                e.Id = ErrorTypes.FILE_MISSING;
                e.errString = "\"" + fileName + "\" does not exist.";
            }
            return e;
        }
    }
}
