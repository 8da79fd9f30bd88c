/*
 * Saves and loads configuration files through both BinaryData and the static DataFileHandler in a
 * per-test temporary folder. PCSettingsConfig lists must survive the round trip, while files
 * holding other types or cut short are refused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using FileDbHandler;
using SyviRix;
using Xunit;

namespace AnalyserLink.Tests
{
    public class FileDbHandlerTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps the folder unique, as xUnit builds a new instance for
        /// each test; Dispose removes it recursively.
        /// </summary>
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "filedb_" + Guid.NewGuid().ToString("N"));

        public FileDbHandlerTests()
        {
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        static List<PCSettingsConfig> Settings()
        {
            return new List<PCSettingsConfig> { new PCSettingsConfig { InstrumentID = "A1", PortName = "COM3" } };
        }

        [Fact]
        public void DataFilesWrittenByTheProgramLoadBack()
        {
            string path = Path.Combine(m_dir, "pc.cnfg");
            string errMsg = "";
            Assert.True(new BinaryData(path, Settings(), "name", true).Save(ref errMsg), errMsg);
            BinaryData loaded = new BinaryData(path);
            Assert.True(loaded.Load(ref errMsg), errMsg);
            // DataList keeps the constructor's objects in order: the settings list at index 0 and
            // the flag true at index 2.
            Assert.Equal("COM3", ((List<PCSettingsConfig>)loaded.DataList[0])[0].PortName);
            Assert.Equal(true, loaded.DataList[2]);

            Assert.Equal(Result.SUCCESS, DataFileHandler.Write(path, Settings()));
            object data;
            Assert.Equal(Result.SUCCESS, DataFileHandler.Read(path, out data));
            Assert.Equal("A1", ((List<PCSettingsConfig>)data)[0].InstrumentID);
        }

        [Fact]
        public void DataFilesHoldingOtherTypesAreRefused()
        {
            string path = Path.Combine(m_dir, "other.cnfg");
            string errMsg = "";
            // Saving a Hashtable succeeds; only loading it back is refused.
            Assert.True(new BinaryData(path, new Hashtable { { "key", "value" } }).Save(ref errMsg), errMsg);
            Assert.False(new BinaryData(path).Load(ref errMsg));

            Assert.Equal(Result.SUCCESS, DataFileHandler.Write(path, new Hashtable { { "key", "value" } }));
            // Read over the whole file, ByteArrayToObject gives null rather than the Hashtable.
            Assert.Null(DataFileHandler.ByteArrayToObject(File.ReadAllBytes(path), 0, (int)new FileInfo(path).Length));
        }

        [Fact]
        public void CutDataFileIsReadAsError()
        {
            string path = Path.Combine(m_dir, "cut.cnfg");
            Assert.Equal(Result.SUCCESS, DataFileHandler.Write(path, Settings()));
            byte[] bytes = File.ReadAllBytes(path);
            // Halving the file leaves an incomplete stream, which Read reports as ERROR.
            Array.Resize(ref bytes, bytes.Length / 2);
            File.WriteAllBytes(path, bytes);
            object data;
            Assert.Equal(Result.ERROR, DataFileHandler.Read(path, out data));
        }
    }
}
