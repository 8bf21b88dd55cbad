/*
 * Exercises LicenseGenerator through round trips in a temporary directory that Dispose deletes.
 * Master keys are saved, loaded and validated. Projects are loaded by path, from bytes and through
 * both constructors. Licence files load only with their own master key and only when unaltered.
 * Confirmation codes are tied to a hardware ID and key. Configure sets a known mix of options and
 * AssertConfigured checks each one, so a value lost or changed on load fails the check.
 */
using System;
using System.IO;
using Xunit;

namespace GARLELIO.FloatingLicenseServer.Tests.Crypto
{
    public class LicenseGeneratorTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test writes into its own directory.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void MasterKey_SavedLoadedAndChecked()
        {
            LicenseGenerator a = new LicenseGenerator();
            LicenseGenerator b = new LicenseGenerator();
            // Two new generators get different keys, so construction does not share one fixed key.
            Assert.NotEqual(a.MasterKey, b.MasterKey);
            string file = Path.Combine(dir, "key.txt");
            a.SaveMasterKeyToFile(file);
            b.LoadMasterKeyFromFile(file);
            Assert.Equal(a.MasterKey, b.MasterKey);
            // The static reader returns the same key without needing an instance.
            Assert.Equal(a.MasterKey, LicenseGenerator.GetMasterKeyFromFile(file));
            LicenseGenerator c = new LicenseGenerator();
            c.LoadMasterKeyFromString(a.MasterKey);
            Assert.Equal(a.ExtractV2MasterKey(), c.ExtractV2MasterKey());
            // The same key gives the same 32-element value whether it was loaded from a file or
            // from a string.
            Assert.Equal(32, c.ExtractV2MasterKey().Length);
            Assert.True(LicenseGenerator.IsMasterKeyValid(a.MasterKey));
            // Text that is not a generated key is rejected.
            Assert.False(LicenseGenerator.IsMasterKeyValid("PLACEHOLDER_MASTER_KEY"));
        }

        [Fact]
        public void Project_SettingsAndKeySurviveSaveAndLoad()
        {
            LicenseGenerator g = Configure(new LicenseGenerator());
            string file = Path.Combine(dir, "project.prj");
            g.SaveProjectToFile(file);
            // Read once so the byte overloads get exactly the content the path overloads read.
            byte[] bytes = File.ReadAllBytes(file);
            LicenseGenerator fromPath = new LicenseGenerator();
            fromPath.LoadProject(file);
            LicenseGenerator fromBytes = new LicenseGenerator();
            fromBytes.LoadProject(bytes);
            // All four loading routes must yield the same settings and the same master key.
            foreach (LicenseGenerator loaded in new[] { fromPath, fromBytes, new LicenseGenerator(file), new LicenseGenerator(bytes) })
            {
                AssertConfigured(loaded);
                Assert.Equal(g.MasterKey, loaded.MasterKey);
            }
        }

        [Fact]
        public void License_LoadsOnlyUnalteredWithItsMasterKey()
        {
            LicenseGenerator maker = Configure(new LicenseGenerator());
            string license = Path.Combine(dir, "a.lic"), copy = Path.Combine(dir, "b.lic"), other = Path.Combine(dir, "c.lic");
            maker.CreateLicenseFile(license);
            // The licence is made both as a file and as bytes, so each output form is checked.
            byte[] bytes = maker.CreateLicenseFile();
            File.WriteAllBytes(copy, bytes);

            LicenseGenerator reader = new LicenseGenerator();
            // The reader needs the maker's key before loading; the settings themselves come from
            // the licence.
            reader.MasterKey = maker.MasterKey;
            Assert.True(reader.LoadLicenseFromFile(license));
            AssertConfigured(reader);
            LicenseGenerator lg = null;
            // The static overload hands back the loaded generator through ref.
            Assert.True(LicenseGenerator.LoadLicenseFromFile(copy, maker.MasterKey, ref lg));
            AssertConfigured(lg);

            // A generator with its own fresh key must refuse the licence.
            Assert.False(new LicenseGenerator().LoadLicenseFromFile(license));
            File.WriteAllText(other, "no licence");
            Assert.False(LicenseGenerator.LoadLicenseFromFile(other, maker.MasterKey, ref lg));
            // Flips the lowest bit of the middle byte (byte 100 of a 200-byte file), so a single
            // changed bit must make loading fail.
            bytes[bytes.Length / 2] ^= 1;
            File.WriteAllBytes(other, bytes);
            Assert.False(LicenseGenerator.LoadLicenseFromFile(other, maker.MasterKey, ref lg));
        }

        [Fact]
        public void Codes_MatchTheHardwareIdAndMasterKey()
        {
            LicenseGenerator g = new LicenseGenerator();
            string code = g.GetConfirmationCode("HW-1");
            // The code checks out only for the hardware ID it was made from.
            Assert.True(g.CheckConfirmationCode("HW-1", code));
            Assert.False(g.CheckConfirmationCode("HW-2", code));
            // The static form with the same key gives the identical code.
            Assert.Equal(code, LicenseGenerator.GetConfirmationCode("HW-1", g.MasterKey));
            Assert.True(LicenseGenerator.CheckConfirmationCode("HW-1", code, g.MasterKey));
            Assert.False(LicenseGenerator.CheckConfirmationCode("HW-2", code, g.MasterKey));
            // Decoding the reactivation code as Base64 must give at least 16 bytes.
            Assert.True(Convert.FromBase64String(g.GenerateReactivationCode("HW-1")).Length >= 16);
        }

        private static LicenseGenerator Configure(LicenseGenerator g)
        {
            // HardwareID_HDD is left unset here, and AssertConfigured expects it false.
            g.Hardware_Enabled = true;
            g.HardwareID = "HW-1";
            g.HardwareID_Board = true;
            g.HardwareID_CPU = true;
            g.HardwareID_MAC = true;
            g.Evaluation_Enabled = true;
            g.Evaluation_Type = EvaluationType.Runtime_Minutes;
            g.Evaluation_Time = 30;
            g.Number_Of_Uses_Enabled = true;
            g.Number_Of_Uses = 7;
            g.Number_Of_Instances_Enabled = true;
            g.Number_Of_Instances = 5;
            g.Expiration_Date_Enabled = true;
            g.ExpirationDate = new DateTime(2031, 2, 3, 4, 5, 6);
            g.Individual_Licensing_Behaviour = false;
            g.AddAdditonalLicenseInformation("Customer", "ACME");
            return g;
        }

        private static void AssertConfigured(LicenseGenerator g)
        {
            // A flag that came back set after loading would show up here as HardwareID_HDD being
            // true.
            Assert.True(g.Hardware_Enabled && g.HardwareID_Board && g.HardwareID_CPU && !g.HardwareID_HDD && g.HardwareID_MAC);
            Assert.Equal("HW-1", g.HardwareID);
            Assert.True(g.Evaluation_Enabled && g.Number_Of_Uses_Enabled && g.Number_Of_Instances_Enabled && g.Expiration_Date_Enabled);
            Assert.Equal(EvaluationType.Runtime_Minutes, g.Evaluation_Type);
            Assert.Equal((30, 7, 5), (g.Evaluation_Time, g.Number_Of_Uses, g.Number_Of_Instances));
            Assert.Equal(new DateTime(2031, 2, 3, 4, 5, 6), g.ExpirationDate);
            Assert.False(g.Individual_Licensing_Behaviour);
            Assert.Equal("ACME", g.KeyValueTable["Customer"]);
            // Single ensures loading adds no entries beyond the one Configure wrote.
            Assert.Single(g.KeyValueTable);
        }
    }
}
