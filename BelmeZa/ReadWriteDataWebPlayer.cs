/*
 * Stores save data in PlayerPrefs instead of files. Each registered manager's bytes, a version int
 * followed by its save callback's output, are Base64-encoded and kept under a key made of the path
 * followed directly by the manager id. Loading decodes every key present, then loads or resets
 * each registration in list order, as the file backend does. Nothing is encrypted and no backup
 * copy is kept, and the partial methods reuse the full ones.
 */
using OptimizedSerialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BelmeZa
{
    public class ReadWriteDataWebPlayer : SaveLoadMethods
    {
        public bool SaveToFile(string a_Path, List<SaveMethodGlobal.RegisteredDataFile> a_RegsData)
        {
            try
            {
                Dictionary<string, byte[]> datadictionnary = new Dictionary<string, byte[]>();
                string fileName = Path.GetFileNameWithoutExtension(a_Path);

                for (int index = 0; index < a_RegsData.Count; index++)
                {
                    // A manager without a save callback is skipped with a warning while the others
                    // are still saved, whereas the file backend stops.
                    if (a_RegsData[index].m_SaveFunction != null)
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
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
                    }
                }
                // PlayerPrefs are written only after every manager has serialized, so a throwing
                // callback or a duplicate id leaves all stored keys as they were. Example: path
                // /Save and id ProfileManager give the key /SaveProfileManager, with no separator.
                foreach (KeyValuePair<string, byte[]> data in datadictionnary)
                {
                    string encodedData = Convert.ToBase64String(data.Value);
                    UnityEngine.PlayerPrefs.SetString(a_Path + data.Key, encodedData);
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("[ProfileManager] File " + a_Path + " doesn't exist. Exception : " + e);
                return false;
            }
            return true;
        }

        public bool SavePartialToFile(string a_Path, string a_ManagerId, List<SaveMethodGlobal.RegisteredDataFile> a_RegsData)
        {
            // a_ManagerId is not used: every registration is saved again.
            return SaveToFile(a_Path, a_RegsData);
        }

        public bool LoadFromFile(string a_Path, List<SaveMethodGlobal.RegisteredDataFile> a_RegsData)
        {
            try
            {
                Dictionary<string, byte[]> data = new Dictionary<string, byte[]>();

                // Every key is decoded before any load callback runs, so a malformed Base64 string
                // or a repeated id fails the call with false and no manager is touched.
                foreach (SaveMethodGlobal.RegisteredDataFile savemethod in a_RegsData)
                {
                    if (UnityEngine.PlayerPrefs.HasKey(a_Path + savemethod.m_ManagerId))
                    {
                        string encodedData = UnityEngine.PlayerPrefs.GetString(a_Path + savemethod.m_ManagerId);
                        byte[] decodedData = Convert.FromBase64String(encodedData);

                        data.Add(savemethod.m_ManagerId, decodedData);

                    }
                }
                // A manager with no stored key is reset, so a first run with no keys resets each
                // registration that has a reset callback and still returns true.
                for (int index = 0; index < a_RegsData.Count; index++)
                {
                    if (data.ContainsKey(a_RegsData[index].m_ManagerId))
                    {
                        if (a_RegsData[index].m_LoadFunction != null)
                        {
                            using (MemoryStream ms_2 = new MemoryStream(data[a_RegsData[index].m_ManagerId]))
                            {
                                using (BinaryReader br = new BinaryReader(ms_2))
                                {
                                    // As in the file backend, the callback gets the reader after
                                    // the version int along with that version.
                                    int version = 0;
                                    OptzSerializer<int>.Read(br, ref version);
                                    a_RegsData[index].m_LoadFunction(br, version);
                                }
                            }
                        }
                        else
                        {
                            UnityEngine.Debug.LogWarning("[ProfileManager] Load Callback file (" + a_Path + ") and manager (" + a_RegsData[index].m_ManagerId + ") is NULL");
                        }
                    }
                    else if (a_RegsData[index].m_ResetFunction != null)
                    {
                        a_RegsData[index].m_ResetFunction();
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("[ProfileManager] Reset Callback file (" + a_Path + ") and manager (" + a_RegsData[index].m_ManagerId + ") is NULL");
                    }
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("[ProfileManager] File " + a_Path + " doesn't exist. Exception : " + e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only a_ManagerId is loaded or reset; the other managers keep what they hold.
        /// </summary>
        public bool LoadPartialFromFile(string a_Path, string a_ManagerId, List<SaveMethodGlobal.RegisteredDataFile> a_RegsData)
        {
            // FindAll builds a new list with only the matching registrations; with no match no
            // callback runs and true is returned.
            return LoadFromFile(a_Path, a_RegsData.FindAll(x => x.m_ManagerId == a_ManagerId));
        }
    }
}
