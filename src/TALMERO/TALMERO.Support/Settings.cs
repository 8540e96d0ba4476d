/*
 * Loads, holds and saves the application's user settings through one lazily created instance that
 * wraps a SettingParameter object and a DevSettings object. On construction the settings file
 * under the user's local application-data folder is decrypted and deserialized, then written back
 * out as a backup copy; if no settings file exists, defaults are written instead. A separate
 * plain-XML developer file is then read if present. The typed properties and overloaded get/set
 * methods read and change the in-memory SettingParameter directly, and nothing reaches disk until
 * Save is called.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace CYBERA
{
    public sealed class Settings
    {
        /// <summary>
        /// Folder and file names used to build every path below the user's local application-data
        /// folder.
        /// </summary>
        const string CYBERA_SUBFOLDER       = "JalnolioElektronik";
        const string APP_SUBFOLDER        = "TALMERO";
        const string APP_SET_FILENAME     = "TALMERO.set";
        const string APP_SET_BAK_FILENAME = "TALMERO_bak.set";
        const string CYBERA_DEV_FILENAME    = "CYBERA_DEV.xml";
        const string LOG_SUBFOLDER        = "Log";
        const string DEFAULT_SCOPE_PNG    = "ScopePNG";
        const string DEFAULT_SCOPE_CSV    = "ScopeCSV";

        /// <summary>
        /// Created on first access to Instance; every later access returns the same object, so all
        /// callers share one settingParameter.
        /// </summary>
        static Settings _instance;
        public static Settings Instance => _instance ?? (_instance = new Settings());

        /// <summary>
        /// Holds the defaults until the constructor's file read replaces it; all accessors read and
        /// write this object, and Save serializes it.
        /// </summary>
        SettingParameter settingParameter = new SettingParameter();
        DevSettings devSettings = new DevSettings();

        /// <summary>
        /// Stays empty unless ReadSettingsFile failed and reset to defaults; StatusMessage exposes
        /// the text for display.
        /// </summary>
        string statusMessage = string.Empty;

        /// <summary>
        /// Order matters: when the main file exists it is read first and then written to the backup
        /// name, so the backup mirrors the last file that loaded. Otherwise the defaults are
        /// written to the main name. The developer file is read last, so the Save calls made here
        /// check the xmlexport flag against the default devSettings rather than the file's
        /// contents.
        /// </summary>
        Settings()
        {
            string jalnolio001FileName       = GetSettingsFileName();
            string jalnolio007DevelopingFile = GetDevelopmentSettingsFileName();
            if (File.Exists(jalnolio001FileName))
            {
                ReadSettingsFile(jalnolio001FileName);
                Save(true);
            }
            else
            {
                Save();
            }
            if (File.Exists(jalnolio007DevelopingFile))
            {
                ReadDevSettingsFile(jalnolio007DevelopingFile);
            }
        }

        /// <summary>
        /// Builds LocalApplicationData plus the two subfolders and creates the folder on each call,
        /// so callers can rely on it existing.
        /// </summary>
        public string GetUserPath()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CYBERA_SUBFOLDER, APP_SUBFOLDER);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Default target for scope PNG export, created on demand; ScopePngPath uses it when no
        /// path is stored.
        /// </summary>
        string GetDefaultScopePngPath()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CYBERA_SUBFOLDER, APP_SUBFOLDER, DEFAULT_SCOPE_PNG);
            Directory.CreateDirectory(path);
            return path;
        }

        string GetDefaultScopeCsvPath()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CYBERA_SUBFOLDER, APP_SUBFOLDER, DEFAULT_SCOPE_CSV);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Unlike GetUserPath, this does not create the Log subfolder itself.
        /// </summary>
        public string GetLogPath() => Path.Combine(GetUserPath(), LOG_SUBFOLDER);

        /// <summary>
        /// bak selects the backup file name; both files sit in the same user folder.
        /// </summary>
        string GetSettingsFileName(bool bak = false) => Path.Combine(GetUserPath(), bak ? APP_SET_BAK_FILENAME : APP_SET_FILENAME);
        string GetDevelopmentSettingsFileName() => Path.Combine(GetUserPath(), CYBERA_DEV_FILENAME);

        /// <summary>
        /// Decrypts the main file and, if that yields null, tries the backup file. Empty or missing
        /// folder paths are then replaced with the directory of the running executable.
        /// </summary>
        void ReadSettingsFile(string fileName)
        {
            if (fileName != "")
            {
                try
                {
                    // DecryptAndDeserialize logs and returns null instead of throwing, which is
                    // why the result is tested for null.
                    settingParameter = DecryptAndDeserialize<SettingParameter>(fileName, "IVPLACEH");
                    if(settingParameter == null)
                    {
                        fileName = GetSettingsFileName(true);
                        if (File.Exists(fileName))    // fallback to backup-file
                        {
                            settingParameter = DecryptAndDeserialize<SettingParameter>(fileName, "IVPLACEH");
                        }
                    }
                    // For example, a stored mfwPath pointing to a deleted folder fails
                    // Directory.Exists and becomes the executable's directory.
                    if (settingParameter.mfwPath.Length == 0 || !Directory.Exists(settingParameter.mfwPath))
                    {
                        settingParameter.mfwPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                    }
                    if (settingParameter.parameterPath.Length == 0 || !Directory.Exists(settingParameter.parameterPath))
                    {
                        settingParameter.parameterPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                    }
                }
                catch (Exception e)
                {
                    // Reached on any exception in the block, including a null settingParameter
                    // left when neither file could be read. The settings then reset to defaults,
                    // the main file is overwritten with them, and a message is kept for
                    // StatusMessage.
                    Log.Error("Read Setting File: " + e.Message);
                    settingParameter = new SettingParameter();
                    statusMessage = "Can't read setting file " + fileName + ",\nreset to default settings";
                    Save();
                }
            }
        }

        /// <summary>
        /// Reads the developer settings as unencrypted XML. On a deserialization error the error is
        /// logged and devSettings keeps its previous value.
        /// </summary>
        void ReadDevSettingsFile(string FileName)
        {
            if (FileName != "")
            {
                XmlSerializer ser = new XmlSerializer(typeof(DevSettings));
                FileStream reader = new FileStream(FileName, FileMode.Open);
                try
                {
                    devSettings = (DevSettings)ser.Deserialize(reader);
                    reader.Close();
                }
                catch (Exception e)
                {
                    Log.Error("ReadDevSettingsFile:" + e.Message);
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Encrypts the current settingParameter into the main file, or into the backup when bak is
        /// true. If the target exists and is read-only, a warning box is shown and nothing is
        /// written.
        /// </summary>
        public void Save(bool bak = false)
        {
            string fileName = GetSettingsFileName(bak);
            FileInfo fi = new FileInfo(fileName);
            if (fi.Exists && fi.IsReadOnly)
            {
                TalmeroMessageBox.Show($"File {fileName} is read-only!", "File Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (fileName != "")
            {
                EncryptAndSerialize<SettingParameter>(fileName, settingParameter, "IVPLACEH");

                // When the developer string contains xmlexport, an unencrypted copy is also
                // written next to the target, e.g. TALMERO.set produces TALMERO-plain.xml.
                if (CYBERA_DEV_String.Contains("xmlexport"))
                {
                    string plainFilename = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + "-plain.xml");
                    XmlSerializer ser = new XmlSerializer(typeof(SettingParameter));
                    StreamWriter writer = new StreamWriter(plainFilename);
                    ser.Serialize(writer, settingParameter);
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Serializes obj as XML through a DES CryptoStream into filename, replacing any existing
        /// file. Errors are only logged, so the caller gets no signal that the write failed.
        /// </summary>
        static void EncryptAndSerialize<T>(string filename, T obj, string encryptionKey)
        {
            try
            {
                DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
                ICryptoTransform encryptor =
                    cryptic.CreateEncryptor(
                        Encoding.UTF8.GetBytes("PLACEHLD"),
                        Encoding.UTF8.GetBytes(encryptionKey));

                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // Disposing the CryptoStream before the FileStream writes the final padded block;
                // the nesting keeps that order.
                using (
                    FileStream stream =
                        File.Open(filename, FileMode.Create))
                {
                    using (
                        CryptoStream cryptoStream =
                            new CryptoStream(
                                stream,
                                encryptor,
                                CryptoStreamMode.Write))
                    {
                        serializer.Serialize(cryptoStream, obj);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("EncryptAndSerialize-Error:" + e.Message);
            }
        }

        /// <summary>
        /// Reverses EncryptAndSerialize with the same key and IV bytes. The file is opened
        /// read-only and shared for reading.
        /// </summary>
        static T DecryptAndDeserialize<T>(string filename, string encryptionKey)
        {
            try
            {
                DESCryptoServiceProvider cryptic =
                    new DESCryptoServiceProvider();
                ICryptoTransform decryptor =
                    cryptic.CreateDecryptor(
                        Encoding.UTF8.GetBytes("PLACEHLD"),
                        Encoding.UTF8.GetBytes(encryptionKey));

                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (
                    FileStream stream =
                        File.Open(
                            filename, FileMode.Open,
                            FileAccess.Read, FileShare.Read))
                {
                    using (
                        CryptoStream cryptoStream =
                            new CryptoStream(
                                stream,
                                decryptor,
                                CryptoStreamMode.Read))
                    {
                        // A wrong key, a corrupt file or an XML mismatch throws inside this call
                        // and ends up in the catch below.
                        return (T)serializer.Deserialize(cryptoStream);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Import-Error:" + e.Message);
            }
            // Any failure returns default(T), which is null for a class such as SettingParameter.
            return default(T);
        }
        #region Protocol Preset

        /// <summary>
        /// Ensures each of the three protocols has one preset, adding any that are missing with
        /// range 1 to 10, where PD32 starts inactive. It then clamps each preset's address range
        /// into its protocol's limits and returns the live list.
        /// </summary>
        public List<ProtPreset> ProtocolPreset()
        {
            //sanity check, need all protocols availabel
            if (!settingParameter.protocolPreset.Any(n => n.type == PROTOCOL.TALMERO))
            {
                ProtPreset protocol = new ProtPreset() { type = PROTOCOL.TALMERO, active = true, adrMin = 1, adrMax = 10};
                settingParameter.protocolPreset.Add(protocol);
            }
            if (!settingParameter.protocolPreset.Any(n => n.type == PROTOCOL.PD16))
            {
                ProtPreset protocol = new ProtPreset() { type = PROTOCOL.PD16, active = true, adrMin = 1, adrMax = 10};
                settingParameter.protocolPreset.Add(protocol);
            }
            if (!settingParameter.protocolPreset.Any(n => n.type == PROTOCOL.PD32))
            {
                ProtPreset protocol = new ProtPreset() { type = PROTOCOL.PD32, active = false, adrMin = 1, adrMax = 10};
                settingParameter.protocolPreset.Add(protocol);
            }
            // sanity check
            foreach (ProtPreset p in settingParameter.protocolPreset)
            {
                // Each range is clamped to the protocol's bounds, 1 to 255 or 1 to 127 for PD16.
                // If min still exceeds max, min is reset to 1; for example, PD16 with min 200 and
                // max 50 becomes min 127, then min 1, giving 1 to 50.
                switch (p.type)
                {
                    case PROTOCOL.TALMERO:
                        if ( p.adrMin < 1  ) p.adrMin = 1;
                        if ( p.adrMin > 255) p.adrMin = 255;
                        if ( p.adrMax < 1  ) p.adrMax = 1;
                        if ( p.adrMax > 255) p.adrMax = 255;
                        if (p.adrMin > p.adrMax)
                            p.adrMin = 1;
                        break;
                    case PROTOCOL.PD16:
                        if (p.adrMin < 1) p.adrMin = 1;
                        if (p.adrMin > 127) p.adrMin = 127;
                        if (p.adrMax < 1) p.adrMax = 1;
                        if (p.adrMax > 127) p.adrMax = 127;
                        if (p.adrMin > p.adrMax)
                            p.adrMin = 1;
                        break;
                    case PROTOCOL.PD32:
                        if (p.adrMin < 1) p.adrMin = 1;
                        if (p.adrMin > 255) p.adrMin = 255;
                        if (p.adrMax < 1) p.adrMax = 1;
                        if (p.adrMax > 255) p.adrMax = 255;
                        if (p.adrMin > p.adrMax)
                            p.adrMin = 1;
                        break;
                }
            }
            return settingParameter.protocolPreset;

        }

        /// <summary>
        /// Returns the stored preset object itself, so changes to it change the settings. FindIndex
        /// gives -1 for a missing type and the indexer then throws, so the list must already
        /// contain the type, which ProtocolPreset() ensures.
        /// </summary>
        public ProtPreset ProtocolPreset(PROTOCOL type)
        {
            int idx = settingParameter.protocolPreset.FindIndex(n => n.type == type);
            return settingParameter.protocolPreset[idx];
        }

        /// <summary>
        /// Replaces the whole list; the next ProtocolPreset() call re-adds and clamps entries as
        /// needed.
        /// </summary>
        public void ProtocolPreset(List<ProtPreset> value) => settingParameter.protocolPreset = value; 

        #endregion

        #region Status messages
        /// <summary>
        /// Set only when reading the settings file failed and defaults were restored.
        /// </summary>
        public string StatusMessage => statusMessage;
        #endregion

        #region resulting base-path for parameters
        public string ParameterPath
        {
            get
            {
                return settingParameter.parameterPath;
            }
            set
            {
                settingParameter.parameterPath = value;
            }
        }
        #endregion

        #region resulting base-path for MFWs
        public string MfwPath
        {
            get
            {
                return settingParameter.mfwPath;
            }
            set
            {
                settingParameter.mfwPath = value;
            }
        }
        #endregion

        #region resulting user level
        /// <summary>
        /// Stored as an int in settingParameter and cast to and from the enum on each access.
        /// </summary>
        public USERLEVEL_E UserLevel
        {
            get
            {
                return (USERLEVEL_E)settingParameter.UL;
            }
            set
            {
                settingParameter.UL = (int)value;
            }
        }

        #region Set/Get for user level unlocked entries
        /// <summary>
        /// Returns the stored list itself, so a caller's edits change the settings directly.
        /// </summary>
        public List<bool> UserLevelUnlocked()
        {
            return settingParameter.unlockedUser;
        }

        public void UserLevelUnlocked(List<bool> ulUnlocked)
        {
            settingParameter.unlockedUser = ulUnlocked;
        }
        #endregion
        #endregion

        #region Logging settings
        public bool LogFile
        {
            get
            {
                return settingParameter.logfile;
            }
            set
            {
                settingParameter.logfile = value;
            }
        }

        public LOGLEVEL LogLevel
        {
            get
            {
                return (LOGLEVEL)settingParameter.loglevel;
            }
            set
            {
                settingParameter.loglevel = (int)value;
            }
        }
        #endregion

        public bool PD32Visible
        {
            get
            {
                return settingParameter.pd32Visible;
            }
            set
            {
                settingParameter.pd32Visible = value;
            }
        }

        /// <summary>
        /// Free-form developer string from the developer XML file; Save searches it for xmlexport.
        /// </summary>
        public string CYBERA_DEV_String => devSettings.CYBERA_DEV;

        /// <summary>
        /// Finds a preset by window name. An unknown name yields a new default preset that is not
        /// added to the list.
        /// </summary>
        public ScopePreset ScopePresets(string windowName)
        {
            foreach (ScopePreset z in settingParameter.scopePreset)
            {
                if(z.wndName == windowName)
                {
                    return z;
                }
            }
            return new ScopePreset();
        }

        /// <summary>
        /// Replaces the first preset whose wndName matches, otherwise appends newPreset. newPreset
        /// is stored by reference.
        /// </summary>
        public void ScopePresets(string windowName, ScopePreset newPreset)
        {
            for (int i = 0; i < settingParameter.scopePreset.Count; i++)
            {
                if (settingParameter.scopePreset[i].wndName == windowName)
                {
                    settingParameter.scopePreset[i] = newPreset;
                    return;
                }
            }
            settingParameter.scopePreset.Add(newPreset);
        }

        /// <summary>
        /// Looks up by name only, ignoring window type; an unknown name reads as false.
        /// </summary>
        public bool ReOpen(string name)
        {
            foreach (WndPreset z in settingParameter.wndPreset)
            {
                if (z.Name == name)
                {
                    return z.reopen;
                }
            }
            return false;
        }

        /// <summary>
        /// Has no effect when no window preset with this name exists; no entry is created here.
        /// </summary>
        public void ReOpen(string name, bool reopen)
        {
            foreach (WndPreset z in settingParameter.wndPreset)
            {
                if (z.Name == name)
                {
                    z.reopen = reopen;
                    return;
                }
            }
        }

        #region Set/Get window position
        /// <summary>
        /// Finds the preset matching both type and name. With no match the result is an all-zero
        /// rectangle and WndState is Normal.
        /// </summary>
        public Rectangle Bounds(WndType type, string name, out FormWindowState WndState)
        {
            Rectangle rect = new Rectangle();
            WndState = FormWindowState.Normal;
            foreach (WndPreset z in settingParameter.wndPreset)
            {
                if (z.type == type && z.Name == name)
                {
                    rect.X = z.X;
                    rect.Y = z.Y;
                    rect.Height = z.Height;
                    rect.Width = z.Width;
                    WndState = z.WndState;
                    break;
                }
            }
            return rect;
        }

        /// <summary>
        /// Updates an existing type-and-name preset or appends a new one holding rect. A new entry
        /// does not set WndState here.
        /// </summary>
        public void Bounds(WndType type, string name, Rectangle rect, FormWindowState WndState)
        {
            bool Exists = false;
            foreach (WndPreset z in settingParameter.wndPreset)
            {
                if (z.type == type && z.Name == name)
                {
                    switch (WndState)
                    {
                        case FormWindowState.Normal:
                            z.X = rect.X;
                            z.Y = rect.Y;
                            z.Height = rect.Height;
                            z.Width = rect.Width;
                            z.WndState = WndState;
                            break;
                        // Only the state changes, so the last Normal geometry is kept for
                        // restoring from maximized.
                        case FormWindowState.Maximized:
                            z.WndState = WndState;
                            break;
                        // Minimized is saved as Normal and the geometry is left unchanged, so the
                        // window reopens with its last normal bounds.
                        case FormWindowState.Minimized:
                            z.WndState = FormWindowState.Normal;
                            break;
                        default:
                            break;
                    }
                    Exists = true;
                    break;
                }
            }
            if (Exists == false)
            {
                WndPreset Plocal = new WndPreset();
                Plocal.Name = name;
                Plocal.type = type;
                Plocal.X = rect.X;
                Plocal.Y = rect.Y;
                Plocal.Height = rect.Height;
                Plocal.Width = rect.Width;
                settingParameter.wndPreset.Add(Plocal);
            }
        }
        #endregion

        #region Set/Get AKF language index
        /// <summary>
        /// Matches by name regardless of type; 0 when the name is unknown.
        /// </summary>
        public int AkfLanguage(string name)
        {
            foreach (WndPreset z in settingParameter.wndPreset)
            {
                if (z.Name == name)
                {
                    return z.akfLngIdx;
                }
            }
            return 0;
        }

        /// <summary>
        /// Updates the first preset with this name or, if none exists, adds a Device-type entry
        /// with only name and index set.
        /// </summary>
        public void AkfLanguage(string name, int lngIdx)
        {
            foreach (WndPreset z in settingParameter.wndPreset)
            {
                if (z.Name == name)
                {
                    z.akfLngIdx = lngIdx;
                    return;
                }
            }
            // A later Bounds call with WndType.Device and this name updates this entry instead of
            // adding a second one.
            settingParameter.wndPreset.Add(new WndPreset { type = WndType.Device, Name = name, akfLngIdx = lngIdx });   // window without preset yet
        }
        #endregion

        /// <summary>
        /// Clears geometry, reopen flags and AKF language indices together, since all of them live
        /// in wndPreset.
        /// </summary>
        public void ClearWindowPositions() => settingParameter.wndPreset.Clear();

        public void ClearWatchEntries() => settingParameter.watchPreset.Clear();

        /// <summary>
        /// Stores a copy of par under the window name, replacing an existing entry or appending a
        /// new one.
        /// </summary>
        public void WatchList(string name, ICollection<int> par)
        {
            bool Exists = false;
            foreach (WatchPreset z in settingParameter.watchPreset)
            {
                if (z.windowName == name)
                {
                    // ToList copies, so later changes to the caller's collection do not reach the
                    // settings.
                    z.parameterList = par.ToList<int>();
                    Exists = true;
                    break;
                }
            }
            if (Exists == false)
            {
                WatchPreset Plocal = new WatchPreset();
                Plocal.windowName = name;
                Plocal.parameterList = par.ToList<int>();
                settingParameter.watchPreset.Add(Plocal);
            }
        }

        /// <summary>
        /// Returns the stored list itself for a known name, otherwise a new empty list that is not
        /// added to the settings.
        /// </summary>
        public List<int> WatchList(string name )
        {
            List<int> retVal = new List<int>();
            foreach (WatchPreset z in settingParameter.watchPreset)
            {
                if (z.windowName == name)
                {
                    retVal = z.parameterList;
                    break;
                }
            }
            return retVal;
        }

        #region List of paths to AKF files
        /// <summary>
        /// Returns the stored list reference; the setter overload replaces it wholesale.
        /// </summary>
        public List<string> AkfPathList()
        {
            return settingParameter.akfPath;
        }

        public void AkfPathList(List<string> paths)
        {
            settingParameter.akfPath = paths;
        }
        #endregion

        #region List of paths to MCG files
        public List<string> McgPathList()
        {
            return settingParameter.mcgPath;
        }

        public void McgPathList(List<string> paths)
        {
            settingParameter.mcgPath = paths;
        }
        #endregion

        #region Path to store PNG-export from scope
        /// <summary>
        /// An empty stored path falls back to the default ScopePNG folder, which is created on
        /// read. Setting an empty string therefore restores the default.
        /// </summary>
        public string ScopePngPath
        {
            get
            {
                if (settingParameter.scopePngPath.Length > 0)
                        return settingParameter.scopePngPath;
                else
                    return GetDefaultScopePngPath();
            }
            set
            {
                settingParameter.scopePngPath = value;
            }
        }
        #endregion

        #region Path to store CSV-export from scope
        /// <summary>
        /// Same fallback as ScopePngPath, using the ScopeCSV folder.
        /// </summary>
        public string ScopeCsvPath
        {
            get
            {
                if (settingParameter.scopeCsvPath.Length > 0)
                    return settingParameter.scopeCsvPath;
                else
                    return GetDefaultScopeCsvPath();
            }
            set
            {
                settingParameter.scopeCsvPath = value;
            }
        }
        #endregion
    }
}
