/*
 * Imports and exports parameter sets as XmlParamData objects, serialized to XML and DES-encrypted
 * into .mps files. Read decrypts a file into a GenParameterSet. Save builds the XmlParamData from
 * a GenParameterSet, while Write first stores its arguments in fields that PrepareParameterData
 * turns into the shared xmlParamData field. All three go through the two static helpers with the
 * same key pair, so Read can read back a file written by either save path. When the settings
 * development string contains xmlexport, both save paths also write an unencrypted XML copy, and
 * each chosen folder is remembered in settings.ParameterPath.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Serilog;

namespace CYBERA
{
    public class TalmeroMPS
    {
        // parameters for exporting
        private string device;
        /// <summary>
        /// Write stores its arguments here and PrepareParameterData reads them, so the two must run
        /// in that order.
        /// </summary>
        private string serialNumbers;
        private bool loadMode;
        private int ParameterCount;
        private Parameter[] ParameterArray;

        private readonly IFormatProvider cultureUS = new CultureInfo("en-US");
        /// <summary>
        /// Shared settings instance; the last folder used for import or export is written back to
        /// its ParameterPath.
        /// </summary>
        private Settings settings = Settings.Instance;

        /// <summary>
        /// Passed as the encryptionKey argument of both helpers, where it becomes the DES IV.
        /// Changing it makes existing files fail to decrypt, and Read then reports them as corrupt.
        /// </summary>
        public const string encryptionKey = "<DES_IV>";     // the .mps IV, for every reader and writer
        /// <summary>
        /// Read directly by both helpers as the DES key. DES needs an 8-byte key and IV, and a
        /// wrong length throws inside the helpers' try blocks.
        /// </summary>
        public const string cipherKey = "<DESKEY>";         // the .mps key

        // enum strings translated (for enum parameters)
        List<String> EnumStrings = new List<String>();

        // parameter data (ready for encryption)
        XmlParamData xmlParamData = new XmlParamData();

        // constructor
        public TalmeroMPS()
        {
        }


        public DialogResult Read(ref string parFile, ref GenParameterSet ps, string file = null)
        {
            DialogResult ret = DialogResult.None;
            parFile = "";

            // A fresh object on each call, so a failed read cannot leave data from an earlier
            // import behind.
            xmlParamData = new XmlParamData();

            if (file == null)
            {
                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    Filter = "Parameter Set|*.mps",
                    Title = "Import Parameter Set",  //dialog title
                    InitialDirectory = settings.ParameterPath
                };

                // Cancelling the dialog leaves file null, so the method returns None with parFile
                // empty.
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    file = openFileDialog.FileName;
                }
            }

            if (file != null)
            {
                // The folder is remembered before decryption, so it is kept even when the file
                // turns out unreadable.
                settings.ParameterPath = Path.GetDirectoryName(file);
                parFile = file;
                xmlParamData = MpsDecryptAndDeserialize<XmlParamData>(parFile, encryptionKey);


                // if decryption of file failed:
                if (xmlParamData == null)
                {
                    // A null result means the helper caught an exception: a missing file, a wrong
                    // key or padding, or XML that does not fit XmlParamData.
                    TalmeroMessageBox.Show("Import Error\n\nprobably corrupt *.mps file",
                                    "Import Parameter Set", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ret = DialogResult.Cancel;
                }
                else // decryption okay
                {
                    ps.paramType = ParamType.PT_TALMERO;
                    ps.enumStrings = xmlParamData.EnumStrings;
                    ps.parameter = new Parameter[xmlParamData.parSet.Length];
                    for (int i = 0; i < ps.parameter.Length; i++)
                    {
                        ps.parameter[i] = new Parameter
                        {
                            parData = (ParSet)xmlParamData.parSet[i].Clone()
                        };
                    }
                    ps.paramFile.MEDIversion = xmlParamData.MEDIversion;
                    ps.paramFile.createDate = xmlParamData.createDate;
                    ps.paramFile.userName = xmlParamData.userName;
                    ps.paramFile.domainName = xmlParamData.domainName;
                    ps.paramFile.hostName = xmlParamData.hostName;
                    ps.paramFile.device = xmlParamData.device;
                    // The serial number limits are forced to 0, whatever the file contains.
                    ps.paramFile.serialNumberLimitMin = 0;
                    ps.paramFile.serialNumberLimitMax = 0;
                    ps.paramFile.serialNumbers = xmlParamData.serialNumbers;
                    ps.paramFile.validUntil = xmlParamData.validUntil;
                    ps.paramFile.loadMode = xmlParamData.loadMode;
                    ret = DialogResult.OK;
                }
            }
            return ret;
        }


        public void Save(string mpsName, bool saveAs, GenParameterSet ps)
        {
            XmlParamData xmlParamData = new XmlParamData
            {
                MEDIversion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                createDate = DateTime.Now,
                userName = Environment.UserName,
                domainName = Environment.UserDomainName,
                hostName = Environment.MachineName,
                device = ps.paramFile.device,
                serialNumberLimitMin = 0,
                serialNumberLimitMax = 0,
                serialNumbers = ps.paramFile.serialNumbers,
                validUntil = ps.paramFile.validUntil,
                loadMode = ps.paramFile.loadMode
            };

            // Without saveAs, the file is written to mpsName directly and ParameterPath stays
            // unchanged. With saveAs, cancelling the dialog writes nothing.
            if (saveAs)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    Filter = "Parameter Set|*.mps",
                    Title = "Save Parameter Set",  //dialog title
                    InitialDirectory = Path.GetDirectoryName(mpsName),
                    FileName = Path.GetFileName(mpsName)
                };
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    settings.ParameterPath = Path.GetDirectoryName(saveFileDialog.FileName);
                    mpsName = saveFileDialog.FileName;
                }
                else return;
            }

            var fileInfo = new FileInfo(mpsName);
            // A read-only target is refused with a message; a missing file passes this check and
            // is created by the helper.
            if (fileInfo.Exists && fileInfo.IsReadOnly)
            {
                TalmeroMessageBox.Show("File " + mpsName + " is read-only!", "File Info",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            xmlParamData.parSet = new ParSet[ps.parameter.Length];

            for (int i = 0; i < ps.parameter.Length; i++)
            {
                xmlParamData.parSet[i] = new ParSet();
                xmlParamData.parSet[i] = ps.parameter[i].parData;
            }
            xmlParamData.EnumStrings = ps.enumStrings;

            // Failures inside the helper are only logged, so Save shows no error when the write
            // fails.
            MpsEncryptAndSerialize<XmlParamData>(mpsName, xmlParamData, encryptionKey);

            // Development-only plain XML copy with the same base name and an .xml extension,
            // written after the encrypted file.
            if (settings.CYBERA_DEV_String.Contains("xmlexport"))
            {
                string xmlname = Path.Combine(Path.GetDirectoryName(mpsName), Path.GetFileNameWithoutExtension(mpsName) + ".xml");
                XmlSerializer serializer = new XmlSerializer(typeof(XmlParamData));
                StreamWriter sw = new StreamWriter(xmlname);
                serializer.Serialize(sw, xmlParamData);
                sw.Close();

            }
        }

        public void Write(string deviceName, string sn, bool mode, List<String> EStrings, Parameter[] ParamArray, int ParamCount)
        {
            string xmlname = "";
            device = deviceName;
            serialNumbers = sn;
            ParameterCount = ParamCount;
            ParameterArray = ParamArray;
            loadMode = mode;
            EnumStrings = EStrings;

            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = "Parameter Set|*.mps",
                Title = "Export Parameter Set",  //dialog title
                InitialDirectory = settings.ParameterPath,
                FileName = device + DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss") + ".mps"
            };
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                settings.ParameterPath = Path.GetDirectoryName(saveFileDialog.FileName);
                // Builds xmlParamData from the fields assigned above; it must run after they are
                // set and before the encrypted write.
                PrepareParameterData();

                MpsEncryptAndSerialize<XmlParamData>(saveFileDialog.FileName, xmlParamData, encryptionKey);

                if (settings.CYBERA_DEV_String.Contains("xmlexport"))
                {
                    xmlname = Path.Combine(Path.GetDirectoryName(saveFileDialog.FileName), Path.GetFileNameWithoutExtension(saveFileDialog.FileName) + ".xml");
                    XmlSerializer serializer = new XmlSerializer(typeof(XmlParamData));
                    StreamWriter sw = new StreamWriter(xmlname);
                    serializer.Serialize(sw, xmlParamData);
                    sw.Close();

                }

                // The confirmation appears once the write call returns, whether or not the helper
                // logged an error.
                TalmeroMessageBox.Show("Export parameter set to " + saveFileDialog.FileName, "Export Parameter Set",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }

        private void PrepareParameterData()
        {
            xmlParamData.MEDIversion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            xmlParamData.createDate = DateTime.Now;
            xmlParamData.userName = Environment.UserName;
            xmlParamData.domainName = Environment.UserDomainName;
            xmlParamData.hostName = Environment.MachineName;
            xmlParamData.device = device;
            xmlParamData.serialNumberLimitMin = 0;
            xmlParamData.serialNumberLimitMax = 0;
            xmlParamData.serialNumbers = serialNumbers;
            // The boolean mode is stored as 1 or 0.
            xmlParamData.loadMode = (loadMode) ? (uint)1 : 0;

            // ParameterCount entries are taken from ParameterArray, which must hold at least that
            // many. With ParameterCount 3, entries 0, 1 and 2 are written with ParIdx 0, 1 and 2.
            xmlParamData.parSet = new ParSet[ParameterCount];
            ushort idx = 0;
            for (idx = 0; idx < ParameterCount; idx++)
            {
                ParSet ParSetData = new ParSet();

                ParSetData.ParIdx = idx;
                ParSetData.ParAddr = ParameterArray[idx].parData.ParAddr;
                ParSetData.DataType = ParameterArray[idx].parData.DataType;
                ParSetData.ControlElement = ParameterArray[idx].parData.ControlElement;

                ParSetData.ValueU32 = ParameterArray[idx].parData.ValueU32;
                ParSetData.ValueI32 = ParameterArray[idx].parData.ValueI32;
                ParSetData.ValueF32 = ParameterArray[idx].parData.ValueF32;
                ParSetData.ValueBool = ParameterArray[idx].parData.ValueBool;
                ParSetData.ValueEnum = ParameterArray[idx].parData.ValueEnum;
                ParSetData.ValueString = ParameterArray[idx].parData.ValueString;

                ParSetData.MinValueU32 = ParameterArray[idx].parData.MinValueU32;
                ParSetData.MinValueI32 = ParameterArray[idx].parData.MinValueI32;
                ParSetData.MinValueF32 = ParameterArray[idx].parData.MinValueF32;
                ParSetData.MaxValueU32 = ParameterArray[idx].parData.MaxValueU32;
                ParSetData.MaxValueI32 = ParameterArray[idx].parData.MaxValueI32;
                ParSetData.MaxValueF32 = ParameterArray[idx].parData.MaxValueF32;

                ParSetData.Name = ParameterArray[idx].parData.Name;
                ParSetData.Unit = ParameterArray[idx].parData.Unit;
                ParSetData.EnumValues = ParameterArray[idx].parData.EnumValues;
                ParSetData.AccessRights = ParameterArray[idx].parData.AccessRights;
                ParSetData.DecimalDigits = ParameterArray[idx].parData.DecimalDigits;
                ParSetData.DefaultImport = ParameterArray[idx].parData.DefaultImport;
                ParSetData.SaveToNVM = ParameterArray[idx].parData.SaveToNVM;

                Log.Debug(string.Format("Export: {0} {1}", ParSetData.ParAddr, ParSetData.Name));

                // The stored entry is ParameterArray[idx].parData, with ParIdx set to its position
                // in the file.
                xmlParamData.parSet[idx] = ParameterArray[idx].parData;
                xmlParamData.parSet[idx].ParIdx = idx;
            }

            // add enumTable to parameter set file:
            xmlParamData.EnumStrings = EnumStrings;
        }


        #region MPS encrypt/decrypt

        /// <summary>
        /// Encrypt Xml-Serialation and save to file
        /// </summary>
        /// <typeparam name="T">type for encryption</typeparam>
        /// <param name="filename"></param>
        /// <param name="obj"></param>
        /// <param name="encryptionKey"></param>
        static void MpsEncryptAndSerialize<T>(string filename, T obj, string encryptionKey)
        {
            try
            {
                // CreateEncryptor takes the key first, so cipherKey's bytes form the key and the
                // encryptionKey parameter's bytes form the IV, matching the decryptor below.
                byte[] initializationVector = UTF8Encoding.UTF8.GetBytes(cipherKey);
                DESCryptoServiceProvider measureProvider = new DESCryptoServiceProvider();
                ICryptoTransform encryptor = measureProvider.CreateEncryptor(
                                                        initializationVector,
                                                        UTF8Encoding.UTF8.GetBytes(encryptionKey));

                // FileMode.Create truncates an existing file. The CryptoStream is disposed before
                // the FileStream, which writes the final padded block before the file closes.
                using (FileStream fs = System.IO.File.Open(filename, FileMode.Create))
                {
                    using (CryptoStream crypto = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(T));

                        serializer.Serialize(crypto, obj);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception is logged and swallowed; a failure after the file was opened can
                // leave it truncated or only partly written.
                Log.Error("MpsEncryptAndSerialize-Error:" + ex.Message);
            }
        }


        /// <summary>
        /// File load and Decrypt / Xml-Deserialize
        /// </summary>
        /// <typeparam name="T">type of object</typeparam>
        /// <param name="filename"></param>
        /// <param name="encryptionKey"></param>
        /// <returns></returns>
        private static T MpsDecryptAndDeserialize<T>(string filename, string encryptionKey)
        {
            try
            {
                // Key bytes come from ASCII here and from UTF-8 in the writer, and the two agree
                // only while both constants contain ASCII characters alone.
                byte[] initializationVector = Encoding.ASCII.GetBytes(cipherKey);
                DESCryptoServiceProvider measureProvider = new DESCryptoServiceProvider();
                ICryptoTransform decryptor = measureProvider.CreateDecryptor(
                                                        initializationVector,
                                                        Encoding.ASCII.GetBytes(encryptionKey));

                // FileShare.Read lets other readers open the file at the same time.
                using (FileStream fs = System.IO.File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (CryptoStream crypto = new CryptoStream(fs, decryptor, CryptoStreamMode.Read))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        return (T)serializer.Deserialize(crypto);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure ends in default(T), which is null for XmlParamData and is how Read
                // detects an unreadable file.
                Log.Error("Import-Error:" + ex.Message);
            }
            return default(T);
        }
        #endregion

    }
}
