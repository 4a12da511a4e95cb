/*
 * Saves a DataSet as one XML file with its schema embedded, and loads it back after clearing the
 * existing data.
 */
using System.Text;
using System.Data;
using System.Xml;

namespace Kouteizu.IO
{
    class StorageIOXml:StorageIO
    {
        public StorageIOXml(Encoding encoding) {
        }

        public void SaveDataSet(string szStorageName, DataSet ds) {
            ds.WriteXml(szStorageName,XmlWriteMode.WriteSchema);
        }

        public void LoadDataSet(string szStorageName, DataSet ds) {
            ds.Clear();
            XmlReaderSettings settings = new XmlReaderSettings();
            // The reader refuses DTDs and resolves no external resources.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(szStorageName, settings)) {
                // Auto mode reads the embedded schema that SaveDataSet wrote.
                ds.ReadXml(reader,XmlReadMode.Auto);
            }
        }
    };
};
