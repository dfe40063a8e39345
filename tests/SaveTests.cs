// ProfileManager on the managers' GameObject and the two save methods, on real files
// under the test's persistentDataPath. A restart is a reset engine and fresh save-system statics,
// as a new run of the program has.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using BelmeZa;
using OptimizedSerialization;
using UnityEngine;
using Xunit;

/// <summary>
/// Boot restarts the program and returns its ProfileManager. Each test then works on real files or
/// PlayerPrefs under m_DataPath and checks what a later Boot reads back.
/// </summary>
public class SaveTests : EngineTest
{
    /// <summary>A manager's data: one int, saved through the callbacks it registers.</summary>
    class Counter
    {
        /// <summary>
        /// The value written by Save and read back by Load.
        /// </summary>
        public int m_Value;
        /// <summary>
        /// Counts Save calls, so a test can tell which managers a save reached.
        /// </summary>
        public int m_Saves;

        public SaveMethodGlobal.RegisteredDataFile Info(string a_File, string a_Path, string a_Id, bool a_User)
        {
            // The last two arguments are the data version, 0 here, and whether the file belongs to
            // the current profile. A profile file goes under User/<profile>/ rather than at the
            // top of the data path.
            return new SaveMethodGlobal.RegisteredDataFile(a_File, a_Path, a_Id, Load, Save, Reset, 0, a_User);
        }

        public void Load(BinaryReader a_Reader, int a_Version) { OptzSerializer<int>.Read(a_Reader, ref m_Value); }
        public void Save(BinaryWriter a_Writer) { m_Saves++; OptzSerializer<int>.Write(a_Writer, m_Value); }
        /// <summary>
        /// The value -1 marks a reset. It differs from the 0 a new Counter holds and from every
        /// value the tests save.
        /// </summary>
        public void Reset() { m_Value = -1; }
    }

    /// <summary>
    /// The advanced method stores BaseGlobalFile with the _Ad suffix and the .svg extension.
    /// </summary>
    string GlobalFile { get { return Path.Combine(m_DataPath, "BaseGlobalFile_Ad.svg"); } }

    /// <summary>Starts (or restarts) the program: the boot scene's managers, ProfileManager first.</summary>
    ProfileManager Boot()
    {
        return Restart().GetComponent<ProfileManager>();
    }

    static bool Contains(byte[] a_Bytes, string a_Text)
    {
        // Decodes the bytes as UTF-8 and searches for the text, to show that a name does not
        // appear in the stored bytes as plain text.
        return Encoding.UTF8.GetString(a_Bytes).Contains(a_Text);
    }

    [Fact]
    public void BootResetsWithoutFile_ThenReadsItsEncryptedFileAfterRestart()
    {
        // Without a file the manager starts from defaults, with Guest as the user, and writes
        // nothing.
        ProfileManager pm = Boot();
        Assert.Same(pm, ProfileManager.Instance);
        Assert.Equal("Guest", pm.CurrentUser);
        Assert.False(File.Exists(GlobalFile));

        pm.FirstLoadComplete = true;
        // Selecting a profile saves the global file. Neither the profile name nor the manager's id
        // appears in it as plain text.
        pm.SelectProfile("Alice");
        byte[] bytes = File.ReadAllBytes(GlobalFile);
        Assert.False(Contains(bytes, "Alice") || Contains(bytes, "ProfileManager"));

        // After the restart, both the flag and the profile are read back from that file.
        pm = Boot();
        Assert.True(pm.FirstLoadComplete);
        Assert.Equal("Alice", pm.CurrentUser);
    }

    [Fact]
    public void DamagedFileIsResetToDefaults_PartialSaveRefusesIt_FullSaveRepairsIt()
    {
        ProfileManager pm = Boot();
        pm.SelectProfile("Alice");
        byte[] bytes = File.ReadAllBytes(GlobalFile);
        // XOR with 0x55 flips bits 0, 2, 4 and 6 of the middle byte, turning 0x00 into 0x55, so
        // the file no longer reads.
        bytes[bytes.Length / 2] ^= 0x55;
        File.WriteAllBytes(GlobalFile, bytes);

        // The unreadable data is reset to defaults, with an empty profile list and a logged error.
        pm = Boot();
        Assert.Equal("Guest", pm.CurrentUser);
        Assert.Empty(pm.GetProfiles);
        Assert.True(Logged("Some data can't be read in file : BaseGlobalFile_Ad"));

        // The partial save once decrypted outside any try, so a damaged file threw out of it.
        Assert.False(ProfileManager.InstanceAdvanced.SavePartialFile("/", "BaseGlobalFile", "ProfileManager", false));
        // The refused partial save leaves the file exactly as it was, byte for byte.
        Assert.Equal(bytes, File.ReadAllBytes(GlobalFile));

        // A full save rewrites the whole file, so the next Boot reads the new profile.
        pm.SelectProfile("Bob");
        Assert.Equal("Bob", Boot().CurrentUser);
    }

    [Fact]
    public void TwoManagersShareAnEncryptedFile_FullAndPartialSaveLoadReset()
    {
        Boot();
        SaveMethodAdvanced adv = ProfileManager.InstanceAdvanced;
        Counter a = new Counter { m_Value = 1 }, b = new Counter { m_Value = 2 };
        // Both managers write into the single file Saves/Shared_Ad.svg, each under its own id.
        adv.Register(a.Info("Shared", "Saves/", "A", false));
        adv.Register(b.Info("Shared", "Saves/", "B", false));
        Assert.True(adv.SaveDataToFile("Saves/", "Shared", false));
        Assert.True(File.Exists(Path.Combine(m_DataPath, "Saves", "Shared_Ad.svg")));

        a.m_Value = 10;
        b.m_Value = 20;
        // Only A's part is rewritten, so the file now holds A = 10 and still B = 2.
        Assert.True(adv.SavePartialFile("Saves/", "Shared", "A", false));

        Boot();
        adv = ProfileManager.InstanceAdvanced;
        a = new Counter();
        b = new Counter();
        adv.Register(a.Info("Shared", "Saves/", "A", false));
        adv.Register(b.Info("Shared", "Saves/", "B", false));
        // New counters after the restart read the file and get 10 and 2.
        Assert.True(adv.LoadDataFromFile("Saves/", "Shared", false));
        Assert.Equal(new[] { 10, 2 }, new[] { a.m_Value, b.m_Value });

        a.m_Value = 7;
        b.m_Value = 8;
        // A partial load reads B alone: B goes back to 2 while A keeps 7.
        Assert.True(adv.LoadPartialFromFile("Saves/", "Shared", "B", false));
        Assert.Equal(new[] { 7, 2 }, new[] { a.m_Value, b.m_Value });

        // A partial reset resets A alone; the full reset below then resets B too.
        adv.ResetPartialFile("Saves/", "Shared", "A", false);
        Assert.Equal(new[] { -1, 2 }, new[] { a.m_Value, b.m_Value });
        adv.ResetDataFile("Saves/", "Shared", false);
        Assert.Equal(-1, b.m_Value);
    }

    [Fact]
    public void UnregisterByInfo_StopsThatManagersSaves()
    {
        Boot();
        SaveMethodAdvanced adv = ProfileManager.InstanceAdvanced;
        Counter a = new Counter(), b = new Counter();
        // The same info object is kept for the Unregister call below.
        SaveMethodGlobal.RegisteredDataFile info = a.Info("Shared", "/", "A", false);
        adv.Register(info);
        adv.Register(b.Info("Shared", "/", "B", false));

        // Unregister(info) once added the "_Ad" suffix a second time, so nothing was removed.
        adv.Unregister(info);
        Assert.True(adv.SaveDataToFile("/", "Shared", false));
        // A's Save was never called and B's was called once, so only B was written.
        Assert.Equal(new[] { 0, 1 }, new[] { a.m_Saves, b.m_Saves });
    }

    [Fact]
    public void SaveKeepsThePreviousSaveAsBackup()
    {
        ProfileManager pm = Boot();
        // This first save has no earlier save to keep.
        pm.SaveDataManager();
        byte[] first = File.ReadAllBytes(GlobalFile);

        // The backup was once refreshed only when one already existed, so none was ever made.
        pm.SelectProfile("Alice");
        // Selecting a profile saves again, and the previous file is copied to
        // BaseGlobalFile_AdCopySave.svg first. The backup therefore holds the first save, and the
        // main file holds the new one.
        Assert.Equal(first, File.ReadAllBytes(Path.Combine(m_DataPath, "BaseGlobalFile_AdCopySave.svg")));
        Assert.NotEqual(first, File.ReadAllBytes(GlobalFile));
    }

    [Fact]
    public void GlobalAndProfileFiles_QuickAndAdvanced_FollowTheSelectedProfile()
    {
        ProfileManager pm = Boot();
        Counter progress = new Counter(), options = new Counter(), stats = new Counter();
        // Three managers are registered: an advanced per-profile file, a quick global file and a
        // quick per-profile file. The quick method uses the _Qu suffix.
        ProfileManager.InstanceAdvanced.Register(progress.Info("Progress", "/", "Progress", true));
        ProfileManager.InstanceQuick.Register("Options", options.Load, options.Save, options.Reset, 0, false);
        ProfileManager.InstanceQuick.Register("Stats", stats.Load, stats.Save, stats.Reset, 0, true);

        pm.SelectProfile("Alice");
        // Selecting a profile that has no file yet resets its per-profile data to -1.
        Assert.Equal(-1, progress.m_Value);
        progress.m_Value = 5;
        options.m_Value = 3;
        stats.m_Value = 9;
        Assert.True(ProfileManager.InstanceAdvanced.SaveAll());
        Assert.True(ProfileManager.InstanceQuick.SaveAll());
        // Per-profile files go under User/<profile>/, and the global quick file sits at the top.
        Assert.True(File.Exists(Path.Combine(m_DataPath, "User", "Alice", "Progress_Ad.svg")));
        Assert.True(File.Exists(Path.Combine(m_DataPath, "User", "Alice", "Stats_Qu.svg")));
        Assert.True(File.Exists(Path.Combine(m_DataPath, "Options_Qu.svg")));

        pm.SelectProfile("Bob");
        // The second profile has no file either, so its data starts at -1 again.
        Assert.Equal(-1, progress.m_Value);
        progress.m_Value = 6;
        Assert.True(ProfileManager.InstanceAdvanced.SaveUserFiles());

        pm.SelectProfile("Alice");
        // Back on the first profile, its file is read again and gives the 5 saved before.
        Assert.Equal(5, progress.m_Value);

        ProfileManager.InstanceQuick.ResetAllFiles();
        Assert.Equal(new[] { -1, -1 }, new[] { options.m_Value, stats.m_Value });
        // The reset sets both values to -1, and loading reads 3 and 9 back from their files.
        Assert.True(ProfileManager.InstanceQuick.LoadAllFiles());
        Assert.Equal(new[] { 3, 9 }, new[] { options.m_Value, stats.m_Value });
    }

    [Fact]
    public void ProfilesCreatedListedAfterRestartAndDestroyed()
    {
        ProfileManager pm = Boot();
        Counter progress = new Counter();
        ProfileManager.InstanceAdvanced.Register(progress.Info("Progress", "/", "Progress", true));
        pm.SelectProfile("Alice");
        Assert.True(ProfileManager.InstanceAdvanced.SaveUserFiles());
        pm.SelectProfile("Bob");
        pm.LoadDataManager();
        // Loading twice does not list a profile twice.
        pm.LoadDataManager();
        Assert.Equal(new[] { "Alice", "Bob" }, pm.GetProfiles);

        pm = Boot();
        // After the restart, the last selected profile is current and both profiles are still
        // listed.
        Assert.Equal("Bob", pm.CurrentUser);
        Assert.Equal(new[] { "Alice", "Bob" }, pm.GetProfiles);

        // Destroying a profile deletes its folder under User; destroying an unknown profile gives
        // false.
        Assert.True(pm.DestroyProfile("Alice"));
        Assert.False(Directory.Exists(Path.Combine(m_DataPath, "User", "Alice")));
        Assert.False(pm.DestroyProfile("Zed"));
        // The destroyed profile stays gone after another restart.
        Assert.Equal(new[] { "Bob" }, Boot().GetProfiles);
    }

    [Fact]
    public void ProfileListFindsTheProfilesFolders()
    {
        ProfileManager pm = Boot();
        Counter progress = new Counter();
        ProfileManager.InstanceAdvanced.Register(progress.Info("Progress", "/", "Progress", true));
        pm.SelectProfile("Alice");
        Assert.True(ProfileManager.InstanceAdvanced.SaveUserFiles());

        // The list once scanned persistentDataPath + "@CurUser", not the folder profiles are saved in.
        pm.ResetProfiles();
        // ResetProfiles rebuilds the list from the folders under User, where the saved profile's
        // folder is.
        Assert.Equal(new[] { "Alice" }, pm.GetProfiles);
    }

    [Fact]
    public void WebPlayerBackendStoresInPlayerPrefs()
    {
        ProfileManager pm = Boot();
        // The web-player backend must be set again after each Boot, since a restart starts from
        // fresh statics.
        pm.SetReadWriteMethods(new ReadWriteDataWebPlayer());
        Counter a = new Counter { m_Value = 4 };
        ProfileManager.InstanceAdvanced.Register(a.Info("Web", "/", "A", false));
        Assert.True(ProfileManager.InstanceAdvanced.SaveDataToFile("/", "Web", false));
        // This backend keys each manager's data by the data path, the file name and the id, so the
        // key here ends in Web_Ad.svgA. No file of that name is written.
        Assert.True(PlayerPrefs.HasKey(m_DataPath + "/Web_Ad.svgA"));
        Assert.False(File.Exists(Path.Combine(m_DataPath, "Web_Ad.svg")));
        // The host keeps PlayerPrefs in PlayerPrefs.json under the data path, so the key is still
        // there after the restart.
        Assert.Contains("Web_Ad.svgA", File.ReadAllText(Path.Combine(m_DataPath, "PlayerPrefs.json")));

        pm = Boot();
        pm.SetReadWriteMethods(new ReadWriteDataWebPlayer());
        a = new Counter();
        ProfileManager.InstanceAdvanced.Register(a.Info("Web", "/", "A", false));
        // A full load reads back the 4 saved before the restart.
        Assert.True(ProfileManager.InstanceAdvanced.LoadDataFromFile("/", "Web", false));
        Assert.Equal(4, a.m_Value);

        // A partial load reads that manager alone; the other keeps what it holds.
        Counter b = new Counter { m_Value = 9 };
        ProfileManager.InstanceAdvanced.Register(b.Info("Web", "/", "B", false));
        a.m_Value = 0;
        Assert.True(ProfileManager.InstanceAdvanced.LoadPartialFromFile("/", "Web", "A", false));
        Assert.Equal(new[] { 4, 9 }, new[] { a.m_Value, b.m_Value });
    }
}
