using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using Licensing.Crypto;


/// <summary>
/// The settings behind LicenseGenerator and its master key, with their project files (the settings and the key as XML,
/// encrypted with LicenseCipher's external or internal key, or plain) and licence files (the settings as XML followed by
/// their ECDSA signature made with the master key, encrypted with LicenseCipher's external key).
/// </summary>
internal class LicenseStore
{
    internal readonly string CeZMK0OKvT = "License.lic";

    internal MasterKeyData g8iMiisHMi = new MasterKeyData();
    internal Hashtable VnloCYhSDb = new Hashtable();
    internal bool PxYztrQER = true;
    internal bool xZAoZsNm9Q;
    internal bool F2coLMLgU9;
    internal string i17oUUFfS2 = "";
    internal bool lgmM4dtE3u;
    internal bool VQTMxItBAl;
    internal bool AMlMyQElLO;
    internal bool T7UMYaTiur;
    internal bool fvWon5I4Nl;
    internal EvaluationType J4moHgEyAE;
    internal int aOqoN7X7Ah;
    internal bool Um4oaGnoi8;
    internal int nLAME24TTM;
    internal bool Wv3ovcCw2S;
    internal int U47M1NCFBV;
    internal bool SNpohFW6aJ;
    internal bool tfwMt8El73;
    internal DateTime xvXoQ57adB;

    /// <summary>
    /// Writes a project file that includes the master key. A file written with external true loads
    /// through kN4k0xhMt, and one written with false loads through M3dYSwc1A.
    /// </summary>
    internal void MpJecC3OG(string filename, bool external)
    {
        MemoryStream ms = new MemoryStream();
        ToXml(true).Save(ms);
        File.WriteAllBytes(filename, new LicenseCipher().Encrypt(ms, external));
    }

    internal void kN4k0xhMt(string filename)
    {
        N5iubGbvN(File.ReadAllBytes(filename));
    }

    internal void M3dYSwc1A(string filename)
    {
        xtQ4qDj4m(File.ReadAllBytes(filename));
    }

    internal void g6A6u4kAb(string filename)
    {
        using (FileStream fs = File.OpenRead(filename))
        {
            mf0bfOHRn(new LicenseStreamReader(fs));
        }
    }

    internal void N5iubGbvN(byte[] projectfile)
    {
        mf0bfOHRn(Decrypt(projectfile, true));
    }

    internal void xtQ4qDj4m(byte[] projectfile)
    {
        mf0bfOHRn(Decrypt(projectfile, false));
    }

    /// <summary>
    /// Only the master-key element is optional; when it is absent the current key stays. Every
    /// other element is required: a missing one throws on InnerText, and bad text throws in Parse.
    /// Fields are set in order, so a failure leaves the store partly updated.
    /// </summary>
    internal void mf0bfOHRn(LicenseStreamReader xmldoc)
    {
        XmlElement root = xmldoc.DocumentElement;
        XmlElement key = root["g8iMiisHMi"];
        if (key != null)
            g8iMiisHMi.nPMo4U9ve7(key.InnerText);

        PxYztrQER = bool.Parse(root["PxYztrQER"].InnerText);
        xZAoZsNm9Q = bool.Parse(root["xZAoZsNm9Q"].InnerText);
        F2coLMLgU9 = bool.Parse(root["F2coLMLgU9"].InnerText);
        i17oUUFfS2 = root["i17oUUFfS2"].InnerText;
        lgmM4dtE3u = bool.Parse(root["lgmM4dtE3u"].InnerText);
        VQTMxItBAl = bool.Parse(root["VQTMxItBAl"].InnerText);
        AMlMyQElLO = bool.Parse(root["AMlMyQElLO"].InnerText);
        T7UMYaTiur = bool.Parse(root["T7UMYaTiur"].InnerText);
        fvWon5I4Nl = bool.Parse(root["fvWon5I4Nl"].InnerText);
        J4moHgEyAE = Enum.Parse<EvaluationType>(root["J4moHgEyAE"].InnerText);
        aOqoN7X7Ah = int.Parse(root["aOqoN7X7Ah"].InnerText, CultureInfo.InvariantCulture);
        Um4oaGnoi8 = bool.Parse(root["Um4oaGnoi8"].InnerText);
        nLAME24TTM = int.Parse(root["nLAME24TTM"].InnerText, CultureInfo.InvariantCulture);
        Wv3ovcCw2S = bool.Parse(root["Wv3ovcCw2S"].InnerText);
        U47M1NCFBV = int.Parse(root["U47M1NCFBV"].InnerText, CultureInfo.InvariantCulture);
        SNpohFW6aJ = bool.Parse(root["SNpohFW6aJ"].InnerText);
        tfwMt8El73 = bool.Parse(root["tfwMt8El73"].InnerText);
        // RoundtripKind keeps the DateTimeKind written by the "o" format, so a UTC value reads
        // back as UTC.
        xvXoQ57adB = DateTime.Parse(root["xvXoQ57adB"].InnerText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);

        // The table is replaced rather than merged. A repeated key attribute makes Add throw.
        VnloCYhSDb = new Hashtable();
        foreach (XmlElement item in root.GetElementsByTagName("VnloCYhSDb"))
            VnloCYhSDb.Add(item.GetAttribute("key"), item.InnerText);
    }

    internal void qinp5Q6M7(string filename)
    {
        File.WriteAllBytes(filename, WbsRfAHZI());
    }

    internal byte[] WbsRfAHZI()
    {
        MemoryStream ms = new MemoryStream();
        ToXml(false).Save(ms);
        byte[] signature;
        using (ECDsa ec = ECDsa.Create())
        {
            ec.ImportECPrivateKey(g8iMiisHMi.wlXTq469O0(), out _);
            // SignData here produces the fixed-length IEEE P1363 form, which the verifier's length
            // arithmetic assumes. For a P-256 key that is 64 bytes.
            signature = ec.SignData(ms.ToArray(), HashAlgorithmName.SHA256);
        }
        // Save leaves the stream at its end, so the signature is appended after the XML. The
        // verifier takes it from the tail.
        ms.Write(signature, 0, signature.Length);
        return new LicenseCipher().Encrypt(ms, true);
    }

    // Loads the licence only when its signature checks with the key held by keys; otherwise leaves this store as it was.
    internal void ANnFGWi0Q(string filename, bool external, LicenseStore keys)
    {
        byte[] data = new LicenseCipher().Decrypt(new MemoryStream(File.ReadAllBytes(filename)), external);
        bool signed;
        int length;
        using (ECDsa ec = ECDsa.Create())
        {
            ec.ImportSubjectPublicKeyInfo(keys.g8iMiisHMi.DROoOVb9We(), out _);
            // For example, a 1000-byte payload checked with a P-256 key has a 64-byte signature,
            // which leaves 936 bytes of XML.
            length = data.Length - ec.GetMaxSignatureSize(DSASignatureFormat.IeeeP1363FixedFieldConcatenation);
            // The length check keeps too-short data from reaching AsSpan with a negative length.
            // Such data counts as unsigned.
            signed = length > 0 && ec.VerifyData(data.AsSpan(0, length), data.AsSpan(length), HashAlgorithmName.SHA256);
        }
        if (!signed)
            return;

        mf0bfOHRn(new LicenseStreamReader(new MemoryStream(data, 0, length)));
        // Licences carry no master key, so it is taken from keys after the settings load.
        g8iMiisHMi = keys.g8iMiisHMi;
    }

    private static LicenseStreamReader Decrypt(byte[] data, bool external)
    {
        return new LicenseStreamReader(new MemoryStream(new LicenseCipher().Decrypt(new MemoryStream(data), external)));
    }

    /// <summary>
    /// Element names must match those read in mf0bfOHRn, so a field added here must be read there
    /// too. Bools are written as True or False, which bool.Parse accepts.
    /// </summary>
    private XmlDocument ToXml(bool withMasterKey)
    {
        XmlDocument doc = new XmlDocument();
        XmlElement root = doc.CreateElement("LicenseStore");
        doc.AppendChild(root);
        if (withMasterKey)
            Add(root, "g8iMiisHMi", g8iMiisHMi.ToString());

        Add(root, "PxYztrQER", PxYztrQER);
        Add(root, "xZAoZsNm9Q", xZAoZsNm9Q);
        Add(root, "F2coLMLgU9", F2coLMLgU9);
        Add(root, "i17oUUFfS2", i17oUUFfS2);
        Add(root, "lgmM4dtE3u", lgmM4dtE3u);
        Add(root, "VQTMxItBAl", VQTMxItBAl);
        Add(root, "AMlMyQElLO", AMlMyQElLO);
        Add(root, "T7UMYaTiur", T7UMYaTiur);
        Add(root, "fvWon5I4Nl", fvWon5I4Nl);
        Add(root, "J4moHgEyAE", J4moHgEyAE);
        Add(root, "aOqoN7X7Ah", aOqoN7X7Ah);
        Add(root, "Um4oaGnoi8", Um4oaGnoi8);
        Add(root, "nLAME24TTM", nLAME24TTM);
        Add(root, "Wv3ovcCw2S", Wv3ovcCw2S);
        Add(root, "U47M1NCFBV", U47M1NCFBV);
        Add(root, "SNpohFW6aJ", SNpohFW6aJ);
        Add(root, "tfwMt8El73", tfwMt8El73);
        Add(root, "xvXoQ57adB", xvXoQ57adB.ToString("o", CultureInfo.InvariantCulture));

        // Values are written as text and read back as strings. Hashtable order is unspecified, so
        // element order can vary between saves.
        foreach (DictionaryEntry entry in VnloCYhSDb)
            Add(root, "VnloCYhSDb", entry.Value).SetAttribute("key", Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
        return doc;
    }

    private static XmlElement Add(XmlElement root, string name, object value)
    {
        XmlElement element = root.OwnerDocument.CreateElement(name);
        element.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
        root.AppendChild(element);
        return element;
    }
}
