/*
 * Round-trips register lists and configuration files through a temporary file. xUnit makes a new
 * instance for each test, so each test gets its own file from GetTempFileName, and Dispose deletes
 * it. The register test saves under a comma-decimal culture and loads under the original one while
 * the file is held open elsewhere. The configuration tests check that code page 1252 text and
 * point decimals are read the same under two cultures, and that a bad field is reported with its
 * field index and line number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using scr1000_gui.classes;
using Xunit;

namespace scr1000_gui.Tests
{
    /// <summary>
    /// Register list files (RegFileReader) and .ozCfg configuration files (ConfigFileHandler).
    /// </summary>
    public class FileFormatTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates the empty file at once, and each test overwrites it.
        /// </summary>
        readonly string file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(file);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RegisterListSavedLoadsBackEqual(bool binary)
        {
            // The values cover a fractional scaling (0.1), a negative 32-bit value and a 32-bit
            // value beyond the 16-bit range (70000).
            List<Register> regs = new List<Register> {
                new Register(Register.ModifierType.READ, 0, 0x4002, 0, 0.1m, Register.DataSize.SIZE_16_BITS),
                new Register(Register.ModifierType.WRITE, 2, 0x1000, -1234, 1m, Register.DataSize.SIZE_32_BITS),
                new Register(Register.ModifierType.WRITE, 2, 0x1002, 70000, 1m, Register.DataSize.SIZE_32_BITS) };

            // Saved where the decimal separator is a comma, loaded where it is a point, while
            // another program has the file open for reading.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The culture is restored in finally, so a throwing Save cannot leave de-DE in place
            // for later tests.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.True(RegFileReader.Save(file, binary, regs));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            List<Register> loaded = null;
            // The stream allows only other readers, so Load must open the file read-only and allow
            // sharing to succeed.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.True(RegFileReader.Load(file, binary, ref loaded));
            }
            // A folder that is not there is a failed save.
            Assert.False(RegFileReader.Save(Path.Combine(file + ".missing", "list"), binary, regs));

            // Each field is compared one by one, rather than relying on how Register defines
            // equality.
            Assert.Equal(regs.Count, loaded.Count);
            for (int i = 0; i < regs.Count; i++)
            {
                Assert.Equal(regs[i].AccessType, loaded[i].AccessType);
                Assert.Equal(regs[i].Size, loaded[i].Size);
                Assert.Equal(regs[i].Target, loaded[i].Target);
                Assert.Equal(regs[i].Address, loaded[i].Address);
                Assert.Equal(regs[i].DataValue, loaded[i].DataValue);
                Assert.Equal(regs[i].Scaling, loaded[i].Scaling);
            }
        }

        [Theory]
        [InlineData("en-US")]
        [InlineData("de-DE")]
        public void ConfigFileReadsAndWritesBack(string culture)
        {
            // The files are code page 1252 text with a point for decimals, whatever the user's culture.
            CultureInfo before = CultureInfo.CurrentCulture;
            // Setting the thread's culture is the same as setting CultureInfo.CurrentCulture.
            // Under de-DE, a culture-bound parse would read "1.5" wrongly.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            try
            {
                // The header line is not a parameter. The second row has two fields after Access,
                // and the test expects the first of them as Password 4660.
                File.WriteAllLines(file, new[] {
                    "PID,DataType,Name,Description,Units,Value,Default,Min,Max,Access",
                    "4096,0,Setpoint,Output setpoint,\u00b0C,120,100,0,480,1",
                    "4097,7,Gain,Loop gain,Q12,1.5,1,0,8,1,4660,True" }, Encoding.GetEncoding(1252));
                List<OzConfigParam> parms = null;
                Assert.Equal(ConfigFileHandler.ErrorTypes.NONE, ConfigFileHandler.Read(file, ref parms).Id);
                Assert.Equal(2, parms.Count);
                // Data type code 7 must come back as F32, and the value 1.5 as exactly 1.5m.
                Assert.Equal(OzDataTypes.F32, parms[1].DataType);
                Assert.Equal(1.5m, parms[1].NewValue);
                Assert.Equal(4660u, parms[1].Password);
                Assert.Equal(OzConfigDisplay.ALL, parms[1].Display);

                // Write and read again. Comparing the joined fields shows the degree sign in the
                // units survives code page 1252, along with the value, maximum and ShowHex.
                Assert.Equal(ConfigFileHandler.ErrorTypes.NONE, ConfigFileHandler.Write(file, parms).Id);
                List<OzConfigParam> again = null;
                Assert.Equal(ConfigFileHandler.ErrorTypes.NONE, ConfigFileHandler.Read(file, ref again).Id);
                Assert.Equal(parms.ConvertAll(p => p.Name + p.Units + p.NewValue + p.MaxValue + p.ShowHex),
                    again.ConvertAll(p => p.Name + p.Units + p.NewValue + p.MaxValue + p.ShowHex));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }

        [Fact]
        public void BadConfigLineIsReportedByNumber()
        {
            File.WriteAllLines(file, new[] { "4096,0,Setpoint,Output setpoint,V,120,100,0,480,1", "", "4097,0,Limit,Current limit,A,ten,1,0,8,1" });
            List<OzConfigParam> parms = null;
            ConfigFileHandler.Error err = ConfigFileHandler.Read(file, ref parms);
            // A field that cannot be parsed is reported as FILE_READ_FAILED, with the text in
            // errString.
            Assert.Equal(ConfigFileHandler.ErrorTypes.FILE_READ_FAILED, err.Id);
            Assert.Equal("Invalid Value (5) on line 3", err.errString);
        }
    }
}
