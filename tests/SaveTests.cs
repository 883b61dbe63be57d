/*
 * These tests check the save system from end to end. A SaveDocument tree of objects, arrays,
 * strings, numbers and bools is written to disk with or without a key and loaded back. It also
 * travels as raw bytes, compressed Base64 and a ScriptableObject asset. Other tests cover the
 * CRC-32 checksum, text and JSON forms, lenient conversions, the SaveUtils helpers and encrypted
 * text files. Each test gets its own temp folder, so files never clash.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using TelneDor.Core;
using TelneDor.Services.Wheel;
using UnityEngine;
using Xunit;

namespace TelneDor.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// Key bytes come from a UTF-8 string. The same array is used for saving and loading, so a
        /// round trip needs it unchanged.
        /// </summary>
        static readonly byte[] Key = Encoding.UTF8.GetBytes("player-key");

        /// <summary>
        /// Builds a small tree with nesting and mixed types: an array holding two objects and a
        /// bool. A round trip must keep order, depth and type, not only flat values.
        /// </summary>
        static SaveDocument Sample(int version)
        {
            var inner = new SaveObject();
            inner["name"] = "Ann";
            inner["score"] = 12.5f;
            // The strings, the float and the bool become save values through implicit conversions
            // inside the collection initializers.
            var list = new SaveArray { inner, new SaveObject { ["name"] = "Bob" }, true };
            var doc = new SaveDocument(version);
            doc.Root["players"] = list;
            doc.Root["name"] = "save";
            return doc;
        }

        [Fact]
        public void DocumentSavedWithAndWithoutKeyLoadsBackEqual()
        {
            // The path has no extension; the test finds the written file by appending ".bin".
            var path = Path.Combine(TestSetup.NewFolder(), "game");
            var doc = Sample(7);
            Assert.True(doc.Save(path, Key));
            var loaded = SaveDocument.Load(path, Key);
            Assert.Equal(7, loaded.Version);
            Assert.Equal(doc.Root.ToJsonString(), loaded.Root.ToJsonString());
            // Checks more than the JSON match: the second element of the array is still an object
            // whose name reads back as a string.
            Assert.Equal("Bob", (string)((SaveObject)((SaveArray)loaded.Root["players"])[1])["name"]);

            Assert.True(doc.Save(path, null));
            // A document saved without a key can be read directly from the .bin file by passing
            // null as the key.
            Assert.Equal(doc.Root.ToJsonString(), SaveDocument.LoadFromBinary(path + ".bin", null).Root.ToJsonString());
        }

        [Fact]
        public void WrongKeyOrDamageGivesNullAndMissingFileFallsBackToBackup()
        {
            var path = Path.Combine(TestSetup.NewFolder(), "game");
            Sample(1).Save(path, Key);
            var bytes = File.ReadAllBytes(path + ".bin");
            // Flipping the last byte stands for damaged data. Load has to detect it and return
            // null rather than a broken document.
            bytes[bytes.Length - 1] ^= 0xFF;
            File.WriteAllBytes(path + ".bin", bytes);
            Assert.Null(SaveDocument.Load(path, Key));

            Sample(1).Save(path, Key);
            // Version 1 is saved first, then version 2. Once the .bin holding version 2 is
            // deleted, Load gives version 1, so the earlier save survives as the backup.
            Sample(2).Save(path, Key);
            Assert.Null(SaveDocument.Load(path, Encoding.UTF8.GetBytes("other-key")));
            // A file written with a key does not load when no key is given.
            Assert.Null(SaveDocument.Load(path));
            File.Delete(path + ".bin");
            Assert.Equal(1, SaveDocument.Load(path, Key).Version);
        }

        [Fact]
        public void Crc32MatchesTheStandardCheckValue()
        {
            // Data is fed in two pieces, 4 bytes and then 5. Getting the standard check value for
            // "123456789" shows that adding data step by step gives the same result as adding it
            // all at once.
            var crc = new SaveStream.Crc32();
            var data = Encoding.ASCII.GetBytes("123456789");
            crc.Add(data, 0, 4);
            crc.Add(data, 4, 5);
            Assert.Equal(0xCBF43926u, crc.Value);
        }

        [Fact]
        public void DocumentTravelsAsBytesCompressedBase64AndAsset()
        {
            var doc = Sample(3);
            var json = doc.Root.ToJsonString();
            Assert.Equal(json, SaveDocument.FormRawBytes(doc.ToRawBytes()).Root.ToJsonString());
            Assert.Equal(json, SaveDocument.FromCompressedBase64String(doc.ToCompressedBase64String()).Root.ToJsonString());
            Assert.Equal(json, SaveObject.FromBase64String(doc.Root.ToBase64String()).ToJsonString());
            var asset = ScriptableObject.CreateInstance<SaveDocumentAsset>();
            asset.Document = doc;
            Assert.Equal(3, asset.Document.Version);
            Assert.Equal(json, asset.Document.Root.ToJsonString());

            // Null entries are left out of the binary, and what follows them reads back.
            doc.Root["players"] = new SaveArray { null, "Ann" };
            doc.Root["gone"] = null;
            doc.Root["level"] = 4;
            // Null array entries and null fields are left out when written. The array comes back
            // with the single element "Ann", and "level", written after the null field, still
            // reads 4.
            var loaded = SaveDocument.FormRawBytes(doc.ToRawBytes()).Root;
            Assert.Equal("Ann", (string)((SaveArray)loaded["players"]).Single());
            Assert.False(loaded.Has("gone"));
            Assert.Equal(4, (int)loaded["level"]);
        }

        [Fact]
        public void EmptyOrBrokenDataGivesAnEmptyDocumentOrNull()
        {
            // Null bytes give an empty document. Empty or malformed Base64 input gives null
            // instead.
            Assert.Empty(SaveDocument.FormRawBytes(null).Root);
            Assert.Null(SaveDocument.FromCompressedBase64String(""));
            Assert.Null(SaveDocument.FromCompressedBase64String(Convert.ToBase64String(new byte[] { 1, 2, 3 })));
            Assert.Null(SaveObject.FromBase64String(null));
        }

        [Fact]
        public void ValuesShowAsTextAndJson()
        {
            Assert.Equal("Ann", new SaveString(" Ann ").ToString());
            Assert.Equal("", new SaveString(null).ToString());
            Assert.Equal("2.5", new SaveNumber(2.5).ToString());
            Assert.Equal("1", new SaveBool(true).ToString());
            var obj = new SaveObject { ["name"] = "Ann", ["level"] = 3, ["tags"] = new SaveArray { "a", false } };
            // In ToString, nested values appear as quoted JSON strings: the number 3 becomes "3",
            // false becomes "0", and the inner array's quotes are escaped.
            Assert.Equal("{\"name\":\"Ann\",\"level\":\"3\",\"tags\":\"[\\\"a\\\",\\\"0\\\"]\"}", obj.ToString());
            Assert.Equal("[\"a\",\"0\"]", ((SaveArray)obj["tags"]).ToJsonString());
        }

        [Fact]
        public void ConversionsOfMismatchedValuesGiveDefaults()
        {
            SaveValue text = "x";
            Assert.Equal(0, (int)text);
            Assert.False((bool)text);
            // A cast to a mismatched type gives that type's default. A number cast to string gives
            // an empty string, not its digits.
            Assert.Equal(string.Empty, (string)(SaveValue)5);
            Assert.Null(SaveValue.Instantiate(9));
        }

        [Fact]
        public void VectorsEnumsDatesAndSpansRoundTrip()
        {
            Assert.Equal(new Vector3(1, 2.5f, -3), SaveUtils.LoadVector3(SaveUtils.SaveVector3(new Vector3(1, 2.5f, -3))));
            Assert.Equal(WheelLevel.Rich, SaveUtils.LoadEnum<WheelLevel>(SaveUtils.SaveEnum(WheelLevel.Rich)));
            // The date is a leap day with milliseconds. The test checks both the exact value and
            // that the loaded Kind is still Utc.
            var date = new DateTime(2024, 2, 29, 23, 59, 58, 123, DateTimeKind.Utc);
            var loadedDate = SaveUtils.LoadDateTime(date.SaveDateTime());
            Assert.Equal(date, loadedDate);
            Assert.Equal(DateTimeKind.Utc, loadedDate.Kind);
            var span = new TimeSpan(3, 4, 5, 6, 7);
            Assert.Equal(span, SaveUtils.LoadTimeSpan(SaveUtils.SaveTimeSpan(span)));
        }

        [Fact]
        public void SaveUtilsRefuseLocalDatesAndReadOtherShapes()
        {
            Assert.Throws<InvalidTimeZoneException>(() => new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Local).SaveDateTime());
            // A bare number is read as ticks and given the Utc kind.
            Assert.Equal(new DateTime(1000, DateTimeKind.Utc), SaveUtils.LoadDateTime(new SaveNumber(1000L)));
            var fallback = new DateTime(2000, 1, 1);
            Assert.Equal(fallback, SaveUtils.LoadDateTime(new SaveString("x"), fallback));
            Assert.Equal(TimeSpan.FromTicks(50), SaveUtils.LoadTimeSpan(new SaveNumber(50L)));
            Assert.Equal(Vector3.zero, SaveUtils.LoadVector3(new SaveNumber(1)));
            Assert.Equal(default(WheelLevel), SaveUtils.LoadEnum<WheelLevel>(new SaveNumber(1)));
            // Unknown enum names throw an exception, but a number in place of a name gives the
            // enum's default.
            Assert.Throws<ArgumentException>(() => SaveUtils.LoadEnum<WheelLevel>(new SaveString("Nope")));
        }

        [Fact]
        public void TextFileIsWrittenAndReadPlainOrWithSecret()
        {
            var file = new SaveFile("notes.txt", TestSetup.NewFolder());
            Assert.False(file.Exists);
            file.Write("plain text");
            Assert.Equal("plain text", file.Read());

            file.Write("secret", "hidden text");
            // The file written with a secret does not contain the plain text.
            Assert.DoesNotContain("hidden", File.ReadAllText(file.FullPath));
            Assert.Equal("hidden text", file.Read("secret"));
            Assert.Equal("hidden text", SaveFile.Read("secret", File.ReadAllBytes(file.FullPath)));
            // A wrong secret makes Read throw some kind of CryptographicException rather than
            // return wrong text.
            Assert.ThrowsAny<CryptographicException>(() => file.Read("wrong"));
            file.Delete();
            Assert.False(file.Exists);
        }
    }
}
