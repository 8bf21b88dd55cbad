using System;
using System.IO;
using System.Security.Cryptography;


/// <summary>
/// A master key of four byte parts, written as text as the parts in base64 joined by ':'.
/// Part 0 is the public half of a P-256 ECDSA key that checks licences, part 1 the 32-byte AES key
/// LicenseCipher uses for codes, part 2 the private half that signs licences, part 3 16 random bytes naming the key.
/// </summary>
internal class MasterKeyData
{
    private byte[][] parts = new byte[4][];

    internal MasterKeyData()
    {
        using (ECDsa ec = ECDsa.Create(ECCurve.NamedCurves.nistP256))
        {
            parts[0] = ec.ExportSubjectPublicKeyInfo();
            parts[2] = ec.ExportECPrivateKey();
        }
        parts[1] = RandomNumberGenerator.GetBytes(32);
        parts[3] = RandomNumberGenerator.GetBytes(16);
    }

    internal void jQ4ozat2Kt(byte[] value)
    {
        parts[0] = value;
    }

    internal byte[] DROoOVb9We()
    {
        return parts[0];
    }

    internal void VNboEZBXu9(byte[] value)
    {
        parts[1] = value;
    }

    internal byte[] pejowPTMWa()
    {
        return parts[1];
    }

    internal void hgpTcFmUqT(byte[] value)
    {
        parts[2] = value;
    }

    internal byte[] wlXTq469O0()
    {
        return parts[2];
    }

    internal void nH7ToMNjsN(byte[] value)
    {
        parts[3] = value;
    }

    internal byte[] XbeTMW5Haa()
    {
        return parts[3];
    }

    internal void nPMo4U9ve7(string text)
    {
        parts = Parse(text);
    }

    internal void kX8oIrRwRk(string filename)
    {
        nPMo4U9ve7(File.ReadAllText(filename));
    }

    internal void sdWoxIh8FT(string filename)
    {
        File.WriteAllText(filename, ToString());
    }

    internal static bool spcoY15WOe(string text)
    {
        try
        {
            Parse(text);
            return true;
        }
        catch
        {
            return false;
        }
    }

    public override string ToString()
    {
        return string.Join(":", Array.ConvertAll(parts, Convert.ToBase64String));
    }

    // Throws unless the text holds four base64 parts, the first three an ECDSA public key, a 32-byte AES key and an ECDSA private key.
    private static byte[][] Parse(string text)
    {
        string[] fields = text.Split(':');
        if (fields.Length != 4)
            throw new FormatException("The text is not a master key.");

        byte[][] read = Array.ConvertAll(fields, Convert.FromBase64String);
        if (read[1].Length != 32)
            throw new FormatException("The master key's AES key is not 32 bytes long.");

        using (ECDsa ec = ECDsa.Create())
        {
            ec.ImportSubjectPublicKeyInfo(read[0], out _);
            ec.ImportECPrivateKey(read[2], out _);
        }
        return read;
    }
}
