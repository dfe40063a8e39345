/*
 * Saves and loads registered managers' data as one encrypted file. Each manager's bytes are a
 * version int followed by what its save callback writes, kept in a dictionary keyed by manager id.
 * The dictionary is serialized, encrypted and written through SaveFileCheck, which first copies
 * the previous file aside. Loading decrypts the dictionary, then hands each registered manager a
 * reader placed after its version int, plus that version, or resets a manager with no entry. The
 * partial methods read the existing file so that only one manager's entry is rewritten or loaded.
 */
using OptimizedSerialization;
using System;
using System.Collections.Generic;
using System.IO;

namespace BelmeZa
{
    public class ReadWriteData : SaveLoadMethods
    {
        #region Protected data

        /// <summary>
        /// Holds the file opened by the current call; each method assigns it before use.
        /// </summary>
        protected Stream m_FStream = null;
        #endregion
        #region Overrides

        public bool SaveToFile(string a_Path, List<SaveMethodGlobal.RegisteredDataFile> a_RegsData)
        {
            try
            {
                // Only the folder is made here; WriteFile creates the file itself.
                if (!AllalorTools.IO.Directory.Exists(Path.GetDirectoryName(a_Path)))
                {
                    AllalorTools.IO.Directory.CreateDirectory(Path.GetDirectoryName(a_Path));
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("[ProfileManager] Directory error! Exception : " + e);
                return false;
            }

            // Keys are manager ids, so two registrations sharing one make Add throw, and this
            // method does not catch it.
            Dictionary<string, byte[]> datadictionnary = new Dictionary<string, byte[]>();
            string fileName = Path.GetFileNameWithoutExtension(a_Path);

            for (int index = 0; index < a_RegsData.Count; index++)
            {
                // A missing save callback stops the whole save with false before anything is
                // written, leaving the file on disk as it was.
                if (a_RegsData[index].m_SaveFunction != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The version goes first so every loader can read it back before handing
                        // the reader to the load callback.
                        using (BinaryWriter bw = new BinaryWriter(ms))
                        {
                            // Write version
                            OptzSerializer<int>.Write(bw, a_RegsData[index].m_Version);

                            // Write user data
                            a_RegsData[index].m_SaveFunction(bw);

                            // Add to global file
                            datadictionnary.Add(a_RegsData[index].m_ManagerId, ms.ToArray());
                        }
                    }
                }
                else
                {
                    UnityEngine.Debug.LogWarning("[ProfileManager] Save Callback file (" + fileName + ") and manager (" + a_RegsData[index].m_ManagerId + ") is NULL");
                    return false;
                }
            }

            // Encrypt data and save
            SaveFileCheck(a_Path, datadictionnary);
            return true;
        }

        public bool SavePartialToFile(string a_Path, string a_ManagerId, List<SaveMethodGlobal.RegisteredDataFile> a_RegsData)
        {
            try
            {
                // With no folder yet, every registration is saved in full instead, and false is
                // returned whatever that save's result.
                if (!AllalorTools.IO.Directory.Exists(Path.GetDirectoryName(a_Path)))
                {
                    SaveToFile(a_Path, a_RegsData);
                    return false;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("[ProfileManager] Directory Error! Exception : " + e);
                return false;
            }

            try
            {
                // When the folder exists but the file does not, this throws and the method returns
                // false without writing.
                m_FStream = AllalorTools.IO.File.OpenRead(a_Path);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("[ProfileManager] File " + a_Path + " doesn't exist Exception : " + e);
                return false;
            }

            Dictionary<string, byte[]> data = new Dictionary<string, byte[]>();

            if (m_FStream != null)
            {
                using (MemoryStream decryptedStream = new MemoryStream())
                {
                    try
                    {
                        // A file that can't be decrypted or read returns false without being
                        // rewritten; the finally closes it in either case.
                        EncryptData.Decrypt(m_FStream, decryptedStream);

                        using (BinaryReader br = new BinaryReader(decryptedStream))
                        {
                            OptzSerializer<Dictionary<string, byte[]>, string, byte[]>.Read(br, ref data);
                        }
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogError("Some data can't be read in file : " + Path.GetFileNameWithoutExtension(a_Path) + " Exception : " + e);
                        return false;
                    }
                    finally
                    {
                        m_FStream.Close();
                    }
                }
            }

            string fileName = Path.GetFileNameWithoutExtension(a_Path);

            // Only the first registration with a matching id is serialized again; the other
            // managers' entries go back with the bytes already on disk, and with no match the
            // dictionary is rewritten unchanged.
            for (int index = 0; index < a_RegsData.Count; index++)
            {
                if (a_RegsData[index].m_ManagerId == a_ManagerId)
                {
                    if (a_RegsData[index].m_SaveFunction != null)
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (BinaryWriter bw = new BinaryWriter(ms))
                            {
                                // Write version
                                OptzSerializer<int>.Write(bw, a_RegsData[index].m_Version);
                                a_RegsData[index].m_SaveFunction(bw);
                            }

                            // A manager never saved to this file before gets a new entry instead
                            // of a replaced one; ToArray is allowed after the writer has closed
                            // ms.
                            if (data.ContainsKey(a_ManagerId))
                                data[a_ManagerId] = ms.ToArray();
                            else
                                data.Add(a_ManagerId, ms.ToArray());
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("[ProfileManager] Save Callback file <" + fileName + "> and manager <" + a_RegsData[index].m_ManagerId + "> is NULL");

                        return false;
                    }

                    break;
                }
            }

            // Encrypt data and save
            SaveFileCheck(a_Path, data);

            return true;
        }

        /// <summary>
        /// Returns false for a file that can't be opened or read, and true once every registration
        /// has been loaded or reset.
        /// </summary>
        public bool LoadFromFile(string a_Path, List<SaveMethodGlobal.RegisteredDataFile> a_RegsData)
        {
            string FileName = Path.GetFileNameWithoutExtension(a_Path);

            try
            {
                m_FStream = AllalorTools.IO.File.OpenRead(a_Path);
            }
            catch (Exception e)
            {
                // A file that can't be opened resets every registration that has a reset callback,
                // so those managers start from defaults, and false tells the caller nothing was
                // loaded.
                for (int index = 0; index < a_RegsData.Count; index++)
                {
                    if (a_RegsData[index].m_ResetFunction != null)
                    {
                        a_RegsData[index].m_ResetFunction();
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("[ProfileManager] Reset Callback file (" + FileName + ") and manager (" + a_RegsData[index].m_ManagerId + ") is NULL Exception : " + e);
                    }
                }
                return false;
            }

            if (m_FStream != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    try
                    {
                        EncryptData.Decrypt(m_FStream, ms);

                        Dictionary<string, byte[]> data = new Dictionary<string, byte[]>();
                        using (BinaryReader br = new BinaryReader(ms))
                        {
                            OptzSerializer<Dictionary<string, byte[]>, string, byte[]>.Read(br, ref data);
                        }

                        // Registrations drive the loop: one with an entry in the file is loaded,
                        // one without is reset, so a manager added after the file was written
                        // starts from defaults; file entries with no registration are ignored.
                        for (int index = 0; index < a_RegsData.Count; index++)
                        {
                            if (data.ContainsKey(a_RegsData[index].m_ManagerId))
                            {
                                if (a_RegsData[index].m_LoadFunction != null)
                                {
                                    // Each manager reads from its own MemoryStream over its entry,
                                    // so a callback that reads too much or too little affects only
                                    // its own data.
                                    using (MemoryStream ms_2 = new MemoryStream(data[a_RegsData[index].m_ManagerId]))
                                    {
                                        using (BinaryReader br = new BinaryReader(ms_2))
                                        {
                                            int version = 0;
                                            // This is the version the save methods stored ahead of
                                            // the payload; the load callback receives it and reads
                                            // the rest from br.
                                            OptzSerializer<int>.Read(br, ref version);
                                            a_RegsData[index].m_LoadFunction(br, version);
                                        }
                                    }
                                }
                                else
                                {
                                    UnityEngine.Debug.LogWarning("[ProfileManager] Load Callback file (" + FileName + ") and manager (" + a_RegsData[index].m_ManagerId + ") is NULL");
                                }
                            }
                            else if (a_RegsData[index].m_ResetFunction != null)
                            {
                                a_RegsData[index].m_ResetFunction();
                            }
                            else
                            {
                                UnityEngine.Debug.LogWarning("[ProfileManager] Reset Callback file (" + FileName + ") and manager (" + a_RegsData[index].m_ManagerId + ") is NULL");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception part way through the loop leaves earlier managers already
                        // loaded or reset and later ones untouched, and the call returns false.
                        UnityEngine.Debug.LogError("Some data can't be read in file : " + FileName + "  Exception : " + e);

                        return false;
                    }
                    finally
                    {
                        m_FStream.Close();
                    }
                }
            }
            else
            {
                UnityEngine.Debug.LogWarning("File " + a_Path + " doesn't exist.");

                return false;
            }

            return true;
        }

        public bool LoadPartialFromFile(string a_Path, string a_ManagerId, List<SaveMethodGlobal.RegisteredDataFile> a_RegsData)
        {
            try
            {
                m_FStream = AllalorTools.IO.File.OpenRead(a_Path);
            }
            catch (Exception e)
            {
                // Unlike LoadFromFile, a missing file calls no reset callback here.
                UnityEngine.Debug.LogWarning("[ProfileManager] File " + a_Path + " doesn't exist. Exception : " + e);

                return false;
            }

            string FileName = Path.GetFileNameWithoutExtension(a_Path);

            if (m_FStream != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    try
                    {
                        EncryptData.Decrypt(m_FStream, ms);

                        Dictionary<string, byte[]> data = new Dictionary<string, byte[]>();

                        using (BinaryReader br = new BinaryReader(ms))
                        {
                            OptzSerializer<Dictionary<string, byte[]>, string, byte[]>.Read(br, ref data);
                        }

                        for (int index = 0; index < a_RegsData.Count; index++)
                        {
                            // Only the first registration with the id is loaded; the rest of the
                            // file is decoded but not applied.
                            if (a_RegsData[index].m_ManagerId == a_ManagerId)
                            {
                                if (a_RegsData[index].m_LoadFunction != null)
                                {
                                    // The indexer throws when the file has no entry for this
                                    // manager; the catch logs it and returns false, so that
                                    // manager is neither loaded nor reset.
                                    using (MemoryStream ms_2 = new MemoryStream(data[a_RegsData[index].m_ManagerId]))
                                    {
                                        using (BinaryReader br = new BinaryReader(ms_2))
                                        {
                                            int version = 0;
                                            OptzSerializer<int>.Read(br, ref version);
                                            a_RegsData[index].m_LoadFunction(br, version);
                                        }
                                    }
                                }
                                else
                                {
                                    UnityEngine.Debug.LogWarning("[ProfileManager] Load Callback for file (" + FileName + ") and manager (" + a_RegsData[index].m_ManagerId + ") is NULL");
                                }
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogError("Some data can't be read in file : " + FileName + " Exception : " + e);

                        return false;
                    }
                    finally
                    {
                        m_FStream.Close();
                    }
                }
            }
            else
            {
                UnityEngine.Debug.LogWarning("File " + a_Path + " doesn't exist.");
                return false;
            }

            return true;
        }

        #endregion

        #region Save
        /// <summary>
        /// Refreshes the backup copy from the previous save, when there is one.
        /// </summary>
        protected void SaveFileCheck(string a_Path, Dictionary<string, byte[]> a_DicToSave)
        {
            // Save copy
            string curPath = Path.GetDirectoryName(a_Path) + "/" + Path.GetFileNameWithoutExtension(a_Path) + "CopySave" + ProfileManager.Instance.m_ExtensionFile;
            // A first save has no main file, so no copy is made. Example: a_Path
            // .../User/P1/Data.bin gives .../User/P1/DataCopySave.svg with the default
            // m_ExtensionFile, since the original extension is dropped; building that path needs
            // ProfileManager.Instance to be set.
            if (AllalorTools.IO.File.Exists(a_Path))
            {
                AllalorTools.IO.File.Delete(curPath);
                // The copy is taken before WriteFile truncates the main file, so it holds the
                // previous save.
                AllalorTools.IO.File.Copy(a_Path, curPath, false);
            }

            WriteFile(a_Path, a_DicToSave);
        }

        protected void WriteFile(string a_Path, Dictionary<string, byte[]> a_DicToSave)
        {
            using (MemoryStream plainStream = new MemoryStream())
            {
                // Create empties the main file before serialization starts, so if serializing or
                // encrypting throws, the previous save remains only in the copy.
                using (m_FStream = AllalorTools.IO.File.Create(a_Path))
                {
                    try
                    {
                        using (BinaryWriter bw = new BinaryWriter(plainStream))
                        {
                            OptzSerializer<Dictionary<string, byte[]>, string, byte[]>.Write(bw, a_DicToSave);
                            // plainStream is rewound after writing so Encrypt is handed the
                            // serialized data from its start.
                            plainStream.Seek(0, SeekOrigin.Begin);
                            EncryptData.Encrypt(plainStream, m_FStream);
                        }
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.Log(e.Message);
                        // The exception is rethrown after logging; neither save method catches
                        // around SaveFileCheck, so it reaches their callers.
                        throw;
                    }
                }
            } 
        }

        #endregion
    }
}
