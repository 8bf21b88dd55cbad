/*
 * Holds one LicenseStore in Core and exposes its settings as properties. It loads projects from
 * paths or byte arrays by trying several store loaders in turn, and keeps a master key in
 * Core.g8iMiisHMi. A license file is accepted only when the pejowPTMWa bytes of the loaded store's
 * key match the expected key byte for byte. Confirmation and reactivation codes come from
 * LicenseCipher, which uses those same bytes as the Rijndael key. Most entry points first set the
 * process-wide RSACryptoServiceProvider.UseMachineKeyStore to true, ignoring any exception, so
 * later RSA keys use the machine-level key container.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Collections;


public class LicenseGenerator
{
    /// <summary>
    /// Every property reads and writes this store; the instance LoadLicenseFromFile replaces it on
    /// success.
    /// </summary>
    internal LicenseStore Core = new LicenseStore();

    public LicenseGenerator()
    {
        try
        {
            // UseMachineKeyStore is static, so this affects every RSA key created later in the
            // process; a failure to set it is swallowed so construction still goes on.
            if (RSACryptoServiceProvider.UseMachineKeyStore == false)
                RSACryptoServiceProvider.UseMachineKeyStore = true;
        }
        catch
        {
        }
    }


    public LicenseGenerator(string projectfile)
    {
        try
        {
            if (RSACryptoServiceProvider.UseMachineKeyStore == false)
                RSACryptoServiceProvider.UseMachineKeyStore = true;
        }
        catch
        {
        }

        // An empty path leaves Core as a fresh store; a null path throws NullReferenceException
        // here.
        if (projectfile.Length != 0)
        {
            try
            {
                // If kN4k0xhMt throws, M3dYSwc1A is tried; an exception from that second loader
                // leaves the constructor.
                Core.kN4k0xhMt(projectfile);
            }
            catch
            {
                Core.M3dYSwc1A(projectfile);
            }
        }
    }


    public LicenseGenerator(byte[] projectfile)
    {
        try
        {
            if (RSACryptoServiceProvider.UseMachineKeyStore == false)
                RSACryptoServiceProvider.UseMachineKeyStore = true;
        }
        catch
        {
        }

        // A zero-length array leaves Core unloaded; a null array throws NullReferenceException.
        if (projectfile.Length > 0)
        {
            try
            {
                // Three loaders are tried in order: N5iubGbvN, then xtQ4qDj4m, then the bytes
                // wrapped in a MemoryStream read through LicenseStreamReader; only the last one's
                // exception escapes.
                Core.N5iubGbvN(projectfile);
            }
            catch
            {
                try
                {
                    Core.xtQ4qDj4m(projectfile);
                }
                catch
                {
                    MemoryStream msin = new MemoryStream(projectfile.Length);
                    msin.Position = 0;
                    msin.Write(projectfile, 0, projectfile.Length);
                    // Position goes back to 0 after the write so the reader starts at the first
                    // byte.
                    msin.Position = 0;

                    LicenseStreamReader xmldoc = new LicenseStreamReader(msin);
                    msin.Close();
                    Core.mf0bfOHRn(xmldoc);
                }
            }
        }
    }

    /// <summary>
    /// Checks a license file against this instance's current master key, returning true and
    /// adopting the loaded store only when the key bytes match. On false, this instance's Core is
    /// left unchanged. Exceptions from ANnFGWi0Q propagate to the caller.
    /// </summary>
    public bool LoadLicenseFromFile(string filename)
    {
       try
        {
            if (RSACryptoServiceProvider.UseMachineKeyStore == false)
                RSACryptoServiceProvider.UseMachineKeyStore = true;
        }
        catch
        {
        }


        MasterKeyData pubKey = new MasterKeyData();
        // A new MasterKeyData is filled from the four values of Core's key, and handed to the
        // loading store gen as its key.
        pubKey.jQ4ozat2Kt(Core.g8iMiisHMi.DROoOVb9We());
        pubKey.VNboEZBXu9(Core.g8iMiisHMi.pejowPTMWa());
        pubKey.hgpTcFmUqT(Core.g8iMiisHMi.wlXTq469O0());
        pubKey.nH7ToMNjsN(Core.g8iMiisHMi.XbeTMW5Haa());
        //
        LicenseStore gen = new LicenseStore();
        gen.g8iMiisHMi = pubKey;

        //load license
        LicenseGenerator prj = new LicenseGenerator();

        // The file is loaded into a separate generator's Core, so a rejected license never touches
        // this instance.
        prj.Core.ANnFGWi0Q(filename, true, gen);

        bool bl = true;
        // Lengths are compared first (for example 16 against 32 gives false at once); otherwise
        // every byte is compared, and the loop runs to the end without stopping at the first
        // difference.
        if (pubKey.pejowPTMWa().Length != prj.Core.g8iMiisHMi.pejowPTMWa().Length)
            bl = false;
        else
        {
            for (int i = 0; i < pubKey.pejowPTMWa().Length; i++)
            {
                if (pubKey.pejowPTMWa()[i] != prj.Core.g8iMiisHMi.pejowPTMWa()[i])
                    bl = false;
            }
        }

        if (bl == false)
            prj = new LicenseGenerator();
        else
        {
            // On success Core becomes the loaded store, and its key is then set to pubKey.
            Core = prj.Core; //copy license generator
            Core.g8iMiisHMi = pubKey; //copy master key
        }

        return bl;
    }

    /// <summary>
    /// Same check as the instance overload, but the key is parsed from a string twice: once into
    /// pubKey for comparison and once into gen's own key for loading. lg is always reassigned: to
    /// an empty generator on mismatch, or to the loaded one, which keeps its own key object, on
    /// match.
    /// </summary>
    static public bool LoadLicenseFromFile(string filename, string masterkey, ref LicenseGenerator lg)
    {
        try
        {
            if (RSACryptoServiceProvider.UseMachineKeyStore == false)
                RSACryptoServiceProvider.UseMachineKeyStore = true;
        }
        catch
        {
        }


        MasterKeyData pubKey = new MasterKeyData();
        pubKey.nPMo4U9ve7(masterkey);


        LicenseStore gen = new LicenseStore();
        gen.g8iMiisHMi.nPMo4U9ve7(masterkey);

        lg = new LicenseGenerator();
        lg.Core.ANnFGWi0Q(filename, true, gen);

        bool bl = true;
        if (pubKey.pejowPTMWa().Length != lg.Core.g8iMiisHMi.pejowPTMWa().Length)
            bl = false;
        else
        {
            for (int i = 0; i < pubKey.pejowPTMWa().Length; i++)
            {
                if (pubKey.pejowPTMWa()[i] != lg.Core.g8iMiisHMi.pejowPTMWa()[i])
                    bl = false;
            }
        }

        if (bl == false)
            lg = new LicenseGenerator();
        return bl;
    }

    /// <summary>
    /// The setter stores true in PxYztrQER whatever value is assigned, and the getter always
    /// reports true.
    /// </summary>
    public bool V3Mode
    {
        set
        {
            Core.PxYztrQER = true;
        }
        get
        {
            return true; //always in V3 Mode
        }
    }

    /// <summary>
    /// The mapping is inverted: assigning true stores false in xZAoZsNm9Q.
    /// </summary>
    public bool Individual_Licensing_Behaviour
    {
        set
        {
            Core.xZAoZsNm9Q = !value;
        }
        get
        {
            return !Core.xZAoZsNm9Q;
        }
    }

    public void SaveProjectToFile(string filename)
    {
        Core.MpJecC3OG(filename, true);
    }

    /// <summary>
    /// Like the string constructor, but with a third loader, g6A6u4kAb, tried if the first two
    /// throw.
    /// </summary>
    public void LoadProject(string projectfile)
    {
        if (projectfile.Length != 0)
        {
            try
            {
                Core.kN4k0xhMt(projectfile);
            }
            catch
            {
                try
                {
                    Core.M3dYSwc1A(projectfile);
                }
                catch
                {
                    Core.g6A6u4kAb(projectfile);
                }
            }
        }
    }

    /// <summary>
    /// Same three-step fallback as the byte-array constructor, applied to the existing Core.
    /// </summary>
    public void LoadProject(byte[] projectfile)
    {
        if (projectfile.Length > 0)
        {
            try
            {
                Core.N5iubGbvN(projectfile);
            }
            catch
            {
                try
                {
                    Core.xtQ4qDj4m(projectfile);
                }
                catch
                {
                    MemoryStream msin = new MemoryStream(projectfile.Length);
                    msin.Position = 0;
                    msin.Write(projectfile, 0, projectfile.Length);
                    msin.Position = 0;

                    LicenseStreamReader xmldoc = new LicenseStreamReader(msin);
                    msin.Close();
                    Core.mf0bfOHRn(xmldoc);
                }
            }
        }
    }

    public void LoadMasterKeyFromFile(string filename)
    {
        Core.g8iMiisHMi.kX8oIrRwRk(filename);
    }

    public void LoadMasterKeyFromString(string masterkey)
    {
        Core.g8iMiisHMi.nPMo4U9ve7(masterkey);
    }

    public void SaveMasterKeyToFile(string filename)
    {
        Core.g8iMiisHMi.sdWoxIh8FT(filename);
    }

    /// <summary>
    /// Returns the key in the string form of MasterKeyData.ToString, the same form the MasterKey
    /// getter gives for Core's key.
    /// </summary>
    static public string GetMasterKeyFromFile(string filename)
    {
        try
        {
            if (RSACryptoServiceProvider.UseMachineKeyStore == false)
                RSACryptoServiceProvider.UseMachineKeyStore = true;
        }
        catch
        {
        }
        MasterKeyData pubKey = new MasterKeyData();
        pubKey.kX8oIrRwRk(filename);
        return pubKey.ToString();
    }

    /// <summary>
    /// These bytes are the Rijndael key used for confirmation and reactivation codes, and the value
    /// compared when a license file is loaded.
    /// </summary>
    public byte[] ExtractV2MasterKey()
    {
        return Core.g8iMiisHMi.pejowPTMWa();
    }

    public string MasterKey
    {
        set
        {
            Core.g8iMiisHMi.nPMo4U9ve7(value);
        }
        get
        {
            return Core.g8iMiisHMi.ToString();
        }
    }

    public bool Hardware_Enabled
    {
        get
        {
            return Core.F2coLMLgU9;
        }
        set
        {
            Core.F2coLMLgU9 = value;
        }
    }

    public string HardwareID
    {
        get
        {
            return Core.i17oUUFfS2;
        }
        set
        {
            Core.i17oUUFfS2 = value;
        }
    }

    public bool Evaluation_Enabled
    {
        get
        {
            return Core.fvWon5I4Nl;
        }
        set
        {
            Core.fvWon5I4Nl = value;
        }
    }

    public EvaluationType Evaluation_Type
    {
        get
        {
            return Core.J4moHgEyAE;
        }
        set
        {
            Core.J4moHgEyAE = value;
        }
    }

    public int Evaluation_Time
    {
        get
        {
            return Core.aOqoN7X7Ah;
        }
        set
        {
            Core.aOqoN7X7Ah = value;
        }
    }

    public bool Number_Of_Uses_Enabled
    {
        get
        {
            return Core.Um4oaGnoi8;
        }
        set
        {
            Core.Um4oaGnoi8 = value;
        }
    }

    public bool Number_Of_Instances_Enabled
    {
        get
        {
            return Core.Wv3ovcCw2S;
        }
        set
        {
            Core.Wv3ovcCw2S = value;
        }
    }

    public bool HardwareID_Board
    {
        get
        {
            return Core.lgmM4dtE3u;
        }
        set
        {
            Core.lgmM4dtE3u = value;
        }
    }

    public bool HardwareID_CPU
    {
        get
        {
            return Core.VQTMxItBAl;
        }
        set
        {
            Core.VQTMxItBAl = value;
        }
    }

    public bool HardwareID_HDD
    {
        get
        {
            return Core.AMlMyQElLO;
        }
        set
        {
            Core.AMlMyQElLO = value;
        }
    }

    public bool HardwareID_MAC
    {
        get
        {
            return Core.T7UMYaTiur;
        }
        set
        {
            Core.T7UMYaTiur = value;
        }
    }

    public int Number_Of_Uses
    {
        get
        {
            return Core.nLAME24TTM;
        }
        set
        {
            Core.nLAME24TTM = value;
        }
    }

    public int Number_Of_Instances
    {
        get
        {
            return Core.U47M1NCFBV;
        }
        set
        {
            Core.U47M1NCFBV = value;
        }
    }

    public bool Expiration_Date_Enabled
    {
        get
        {
            return Core.SNpohFW6aJ;
        }
        set
        {
            // The setter writes both fields, while the getter reads only SNpohFW6aJ.
            Core.SNpohFW6aJ = value;
            Core.tfwMt8El73 = value;
        }
    }

    static public bool IsMasterKeyValid(string masterkey)
    {
        try
        {
            if (RSACryptoServiceProvider.UseMachineKeyStore == false)
                RSACryptoServiceProvider.UseMachineKeyStore = true;
        }
        catch
        {
        }
        return MasterKeyData.spcoY15WOe(masterkey);
    }

    public DateTime ExpirationDate
    {
        get
        {
            return Core.xvXoQ57adB;
        }
        set
        {
            Core.xvXoQ57adB = value;
        }
    }


    /// <summary>
    /// Read-only; the name is taken from Core as it stands after loading.
    /// </summary>
    public string Static_License_File_Name
    {
        get
        {
            return Core.CeZMK0OKvT;
        }
    }

    public bool CheckConfirmationCode(string harwareID, string confirmationCode)
    {
        // The code is recomputed from the hardware ID with Core's key bytes and compared by
        // ordinal, case-sensitive string equality; a null confirmationCode throws
        // NullReferenceException.
        if (Licensing.Crypto.LicenseCipher.ComputeConfirmationCode(harwareID, Core.g8iMiisHMi.pejowPTMWa()).ToString() == confirmationCode.ToString())
            return true;
        return false;
    }


    /// <summary>
    /// Static form of the check that parses the key from a string instead of using Core.
    /// </summary>
    static public bool CheckConfirmationCode(string harwareID, string confirmationCode, string masterkey)
    {
        MasterKeyData pubKey = new MasterKeyData();
        pubKey.nPMo4U9ve7(masterkey);
        if (Licensing.Crypto.LicenseCipher.ComputeConfirmationCode(harwareID, pubKey.pejowPTMWa()).ToString() == confirmationCode.ToString())
            return true;
        return false;
    }

    public string GetConfirmationCode(string harwareID)
    {
        // Hardware ID characters above code 255 make Convert.ToByte throw OverflowException inside
        // ComputeConfirmationCode, and the exception reaches the caller.
        return Licensing.Crypto.LicenseCipher.ComputeConfirmationCode(harwareID, Core.g8iMiisHMi.pejowPTMWa()).ToString();
    }


    static public string GetConfirmationCode(string harwareID, string masterkey)
    {
        MasterKeyData pubKey = new MasterKeyData();
        pubKey.nPMo4U9ve7(masterkey);
        return Licensing.Crypto.LicenseCipher.ComputeConfirmationCode(harwareID, pubKey.pejowPTMWa()).ToString();
    }

    /// <summary>
    /// Places two random bytes around the hardware ID as uppercase hex, for example "3F|ABC123|A0",
    /// then encrypts the text with Core's key bytes and Base64-encodes it. The random bytes make
    /// the result differ between calls for the same ID.
    /// </summary>
    public string GenerateReactivationCode(string hardwareID)
    {
        RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
        byte[] buffer = new byte[32];
        // Only buffer[0] and buffer[2] of the 32 random bytes end up in the text.
        rng.GetBytes(buffer);
        string txt = (buffer[0]).ToString("X2") + '|' + hardwareID + '|' + (buffer[2]).ToString("X2");

        return Licensing.Crypto.LicenseCipher.EncryptToBase64(txt, Core.g8iMiisHMi.pejowPTMWa());
    }

    public void AddAdditonalLicenseInformation(string key, string value)
    {
        // Hashtable.Add throws ArgumentException for a duplicate key and ArgumentNullException for
        // a null key.
        Core.VnloCYhSDb.Add(key, value);
    }

    public Hashtable KeyValueTable
    {
        get
        {
            // The live table is returned, so changes made through it go straight into Core.
            return Core.VnloCYhSDb;
        }
    }


    public void CreateLicenseFile(string filename)
    {
        // Writes the license to a file; the parameterless overload returns the same license as
        // bytes.
        Core.qinp5Q6M7(filename);
    }


    public byte[] CreateLicenseFile()
    {
        return Core.WbsRfAHZI();
    }
}
