/*
 * Saves ASaveableData types through _DataArchive into files under persistentDataPath, loads them
 * back, and checks the Status each load reports. VersionedData picks its field layout from the
 * static CurrentVersion. The tests set it before Save and change it before Load, which makes a
 * file look older or newer than the running code. Damaged files and files holding a foreign type
 * are expected to be replaced by defaults. A second Load then reports Normal, which shows the
 * replacement was written back to the same path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Saveable data written by _DataArchive and read back, upgraded from an older version, or rebuilt.</summary>
    public class SaveDataTests
    {
        [Fact]
        public void MapDataComesBackAsItWasSaved()
        {
            using TestScene scene = new TestScene();
            string path = Path.Combine(Application.persistentDataPath, "Level.map");
            MapData saved = new MapData { DataPath = path, width = 4, length = 6 };
            // Each entry is a value tuple of an int, a Vector2Int and an int, so the list
            // comparison below checks every part element by element.
            saved.tileInfos.Add((3, new Vector2Int(1, 2), 1));
            saved.tileInfos.Add((5, new Vector2Int(0, 5), 3));

            _DataArchive.Instance.Save(saved);
            MapData loaded = _DataArchive.Instance.Load<MapData>(path);

            Assert.Equal(ArchiveStatus.Normal, loaded.Status);
            Assert.Equal(4, loaded.width);
            Assert.Equal(6, loaded.length);
            Assert.Equal(saved.tileInfos, loaded.tileInfos);
        }

        [Fact]
        public void AnOlderVersionIsUpgradedAndSavedAgain()
        {
            using TestScene scene = new TestScene();
            string path = Path.Combine(Application.persistentDataPath, "Versioned.sav");
            // Saved under version 0, the file holds only coins = 7.
            VersionedData.CurrentVersion = 0;
            _DataArchive.Instance.Save(new VersionedData { DataPath = path, coins = 7 });

            VersionedData.CurrentVersion = 1;
            // Loading under version 1 runs the update registered for version 0, so coins 7 becomes
            // coinHistory [7] and the status is Update. The Normal status on the next load shows
            // the upgraded data was saved at version 1.
            VersionedData upgraded = _DataArchive.Instance.Load<VersionedData>(path);
            VersionedData again = _DataArchive.Instance.Load<VersionedData>(path);

            Assert.Equal(ArchiveStatus.Update, upgraded.Status);
            Assert.Equal(new List<int> { 7 }, upgraded.coinHistory);
            Assert.Equal(ArchiveStatus.Normal, again.Status);
            Assert.Equal(new List<int> { 7 }, again.coinHistory);
        }

        [Fact]
        public void ADamagedFileIsRebuiltFromTheDefaults()
        {
            using TestScene scene = new TestScene();
            string path = Path.Combine(Application.persistentDataPath, "Broken.map");
            // Five arbitrary bytes that cannot be read back as saved data.
            File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5 });

            MapData rebuilt = _DataArchive.Instance.Load<MapData>(path);
            MapData again = _DataArchive.Instance.Load<MapData>(path);

            Assert.Equal(0, rebuilt.width);
            Assert.Empty(rebuilt.tileInfos);
            // The rebuilt object keeps the path it was loaded from, so it can be saved back to the
            // same file.
            Assert.Equal(path, rebuilt.DataPath);
            Assert.Equal(ArchiveStatus.Normal, again.Status);
            Assert.Empty(again.tileInfos);

            // A file that names a type the data does not hold is rebuilt without building it.
            using (FileStream file = new FileStream(path, FileMode.Create))
            {
                new BinaryFormatter().Serialize(file, new OtherData());
            }
            MapData replaced = _DataArchive.Instance.Load<MapData>(path);

            // Built is set only in OtherData's deserialization constructor, so false here shows
            // that constructor never ran.
            Assert.False(OtherData.Built);
            Assert.Empty(replaced.tileInfos);
        }

        [Fact]
        public void AFileOfANewerVersionIsRebuilt()
        {
            using TestScene scene = new TestScene();
            string path = Path.Combine(Application.persistentDataPath, "Newer.sav");
            VersionedData.CurrentVersion = 1;
            _DataArchive.Instance.Save(new VersionedData { DataPath = path, coinHistory = new List<int> { 9 } });

            VersionedData.CurrentVersion = 0;
            // The file is version 1 but the code now reports version 0. The load falls back to
            // version 0 defaults (coins 0) and logs an error naming the nested type with '+'.
            VersionedData rebuilt = _DataArchive.Instance.Load<VersionedData>(path);

            Assert.Equal(0, rebuilt.coins);
            Assert.Contains(scene.Log, l => l.StartsWith("Error: [Tests.SaveDataTests+VersionedData] Data version error"));
        }

        [Serializable]
        private class OtherData : ISerializable
        {
            /// <summary>
            /// Static, so it can be read after the formatter has built and dropped the instance.
            /// </summary>
            public static bool Built;

            public OtherData() { }

            /// <summary>
            /// The formatter calls this (SerializationInfo, StreamingContext) constructor when it
            /// rebuilds an ISerializable object.
            /// </summary>
            private OtherData(SerializationInfo info, StreamingContext context) { Built = true; }

            public void GetObjectData(SerializationInfo info, StreamingContext context) { }
        }

        /// <summary>Version 0 keeps a coin count; version 1 keeps a list of counts, the old count first.</summary>
        [Serializable]
        private class VersionedData : ASaveableData
        {
            /// <summary>
            /// Version, CollectFields and DeliverFields all read this static, so changing it
            /// between Save and Load acts like running a different build.
            /// </summary>
            public static int CurrentVersion;

            public int coins;
            public List<int> coinHistory;

            public override string DataPath { get; set; }
            protected override int Version => CurrentVersion;

            public VersionedData() { }

            public VersionedData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            protected override void RegisterCompatibilityMethods()
            {
                // The registration without a version number supplies coins = 0, the value a
                // rebuilt version 0 object gets.
                RegisterDefaultValues(() => new Dictionary<string, object> { { nameof(coins), 0 } });
                RegisterDefaultValues(() => new Dictionary<string, object> { { nameof(coinHistory), new List<int>() } }, 1);
                // Registered at version 0, this turns an old coin count into a one-item history:
                // coins 7 gives [7].
                RegisterUpdateFieldsMethod(old => new Dictionary<string, object> { { nameof(coinHistory), new List<int> { (int)old[nameof(coins)] } } }, 0);
            }

            protected override Dictionary<string, Type> CollectFields()
            {
                // The names and types listed here must match what DeliverFields reads for the same
                // version, or its lookup or cast fails.
                return CurrentVersion == 0
                    ? new Dictionary<string, Type> { { nameof(coins), typeof(int) } }
                    : new Dictionary<string, Type> { { nameof(coinHistory), typeof(List<int>) } };
            }

            protected override void DeliverFields(Dictionary<string, object> fields)
            {
                if (CurrentVersion == 0)
                {
                    coins = (int)fields[nameof(coins)];
                }
                else
                {
                    coinHistory = (List<int>)fields[nameof(coinHistory)];
                }
            }
        }
    }
}
