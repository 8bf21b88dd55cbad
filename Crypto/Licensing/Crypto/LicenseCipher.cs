/*
 * Encrypts and decrypts byte buffers with Rijndael in CBC mode, picking one of two built-in key/IV
 * string pairs by the external flag, or taking a caller-supplied key in EncryptWithKey. Key, IV
 * and input strings become bytes one character per byte through Convert.ToByte. The static helpers
 * build Base64 ciphertexts and confirmation codes, which are a SHA-256 over the Base64 of the
 * ciphertext. Instance methods return a one-byte array instead of throwing when anything fails.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Licensing.Crypto
{
    class LicenseCipher
    {
        private string internalKey = "";
        private string externalKey = "";
        private string internalIV = "";
        private string externalIV = "";

        /// <summary>
        /// Because each character becomes one byte, key strings must have length 16, 24 or 32 and
        /// IV strings length 16 for the default 128-bit block; otherwise creating the transform
        /// throws, and callers get the one-byte failure array.
        /// </summary>
        public LicenseCipher()
        {
            internalKey = "KEY_PLACEHOLDER_INTERNAL_32CHARS";
            internalIV = "IV_PLACEHOLDER_A";
            externalKey = "KEY_PLACEHOLDER_EXTERNAL_32CHARS";
            externalIV = @"IV_PLACEHOLDER_B";
        }


        public byte[] EncryptFile(string filename, bool external)
        {
            // The whole file is read with one Read call; FileShare.Read lets other readers open it
            // at the same time.
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] buffer = new byte[fs.Length];
            fs.Read(buffer, 0, buffer.Length);
            MemoryStream ms = new MemoryStream();
            ms.Write(buffer, 0, buffer.Length);
            fs.Close();
            // ms is left positioned at its end, which does not matter because Encrypt reads it
            // through ToArray.
            return Encrypt(ms, external);
        }


        public byte[] Encrypt(MemoryStream msin, bool external)
        {

            try
            {
                string key = internalKey, initialvector = internalIV;
                if (external)
                {
                    key = externalKey;
                    initialvector = externalIV;
                }
                byte[] bkey = new byte[key.Length];
                for (int i = 0; i < key.Length; i++)
                {
                    // Characters above code 255 throw OverflowException, which the catch below
                    // turns into the failure array.
                    bkey[i] = Convert.ToByte(key[i]);
                }

                byte[] biv = new byte[initialvector.Length];
                for (int i = 0; i < initialvector.Length; i++)
                {
                    biv[i] = Convert.ToByte(initialvector[i]);
                }

                // With the default 128-bit block and PKCS7 padding, output is rounded up to the
                // next multiple of 16: 20 input bytes give 32, and 16 input bytes also give 32.
                RijndaelManaged alg = new RijndaelManaged();
                alg.Mode = CipherMode.CBC;

                ICryptoTransform encryptor = alg.CreateEncryptor(bkey, biv);
                MemoryStream toStream = new MemoryStream();
                CryptoStream cs = new CryptoStream(toStream, encryptor, CryptoStreamMode.Write);
                byte[] fromStream = msin.ToArray();
                cs.Write(fromStream, 0, fromStream.Length);
                // FlushFinalBlock writes the padded last block; without it, toStream would be
                // missing the final 16 bytes.
                cs.FlushFinalBlock();

                byte[] encr = toStream.ToArray();
                toStream.Close();
                cs.Close();
                return encr;

            }
            catch (Exception)
            {
                // Real ciphertext is at least 16 bytes long, so a single zero byte marks failure.
                return new byte[1];
            }
        }


        /// <summary>
        /// The caller's key bytes are used as given, and only the IV depends on the flag.
        /// </summary>
        public byte[] EncryptWithKey(MemoryStream msin, byte[] BKEY, bool external)
        {

            try
            {
                string initialvector = internalIV;
                if (external)
                {
                    initialvector = externalIV;
                }
                byte[] bkey = BKEY;

                byte[] biv = new byte[initialvector.Length];
                for (int i = 0; i < initialvector.Length; i++)
                {
                    biv[i] = Convert.ToByte(initialvector[i]);
                }

                RijndaelManaged alg = new RijndaelManaged();
                alg.Mode = CipherMode.CBC;

                ICryptoTransform encryptor = alg.CreateEncryptor(bkey, biv);
                MemoryStream toStream = new MemoryStream();
                CryptoStream cs = new CryptoStream(toStream, encryptor, CryptoStreamMode.Write);
                byte[] fromStream = msin.ToArray();
                cs.Write(fromStream, 0, fromStream.Length);
                cs.FlushFinalBlock();
                byte[] encr = toStream.ToArray();
                toStream.Close();
                cs.Close();
                return encr;

            }
            catch (Exception)
            {
                return new byte[1];
            }
        }

		public byte[] Decrypt(System.IO.MemoryStream msin, bool external)
		{
			
			try
			{
				string key = internalKey, initialvector = internalIV;
				if (external)
				{
					key = externalKey;
					initialvector = externalIV;

				}
				byte[] bkey = new byte [key.Length];
				
					for (int i = 0; i < key.Length; i++)
					{
						bkey[i] = Convert.ToByte( key[i]);
					}
				
				byte[] biv =new byte [initialvector.Length];
			
					for (int i = 0; i < initialvector.Length; i++)
					{
						biv[i] = Convert.ToByte(initialvector[i]);
					}
				
				RijndaelManaged alg = new RijndaelManaged();
				alg.Mode = CipherMode.CBC;
			
				// Decryption is done by writing the ciphertext through a write-mode CryptoStream
				// into toStream.
				ICryptoTransform decryptor = alg.CreateDecryptor(bkey, biv);
				MemoryStream fromStream = msin;
				MemoryStream toStream = new MemoryStream();

				CryptoStream cs = new CryptoStream(toStream, decryptor, CryptoStreamMode.Write);

				byte[] orgdata = fromStream.ToArray();

				cs.Write(orgdata, 0, orgdata.Length);
				// Padding is checked and removed here; a wrong key or damaged input usually throws
				// CryptographicException, which the catch turns into the one-byte result.
				cs.FlushFinalBlock();

				byte[] encr = toStream.ToArray();
				toStream.Close();
				cs.Close();
				return encr;
			}
			catch
			{
			}
			return new byte[1];
		}


        static public string ComputeSha256Base64(string team)
        {
            // The string is hashed as UTF-16LE bytes, and the 32-byte digest always encodes to 44
            // Base64 characters.
            byte[] data = System.Text.Encoding.Unicode.GetBytes(team);

            HashAlgorithm sha =
             System.Security.Cryptography.SHA256.Create();

            byte[] result = sha.ComputeHash(data);
            return Convert.ToBase64String(result);
        }


        static public string ComputeConfirmationCode(string hwid, byte[] key)
        {
            byte[] data = new byte[hwid.Length];
            
                for (int i = 0; i < hwid.Length; i++)
                {
                    // This conversion is outside any try, so characters above code 255 throw
                    // OverflowException to the caller.
                    data[i] = Convert.ToByte( hwid[i]);
                }
            
            MemoryStream ms = new MemoryStream();
            ms.Write(data, 0, data.Length);
            ms.Position = 0;
            LicenseCipher endecr = new LicenseCipher();
            byte[] l_conf_id = endecr.EncryptWithKey(ms, key, true);

            // The ciphertext is Base64-encoded and then hashed, so the returned code is always a
            // 44-character Base64 string.
            return LicenseCipher.ComputeSha256Base64(Convert.ToBase64String(l_conf_id));
        }


        static public string EncryptToBase64(string team, byte[] key)
        {
            // The text is narrowed one character per byte, just as in ComputeConfirmationCode, so
            // characters above code 255 throw here as well.
            byte[] data = new byte[team.Length];

            for (int i = 0; i < team.Length; i++)
            {
                data[i] = Convert.ToByte(team[i]);
            }

            MemoryStream ms = new MemoryStream();
            ms.Write(data, 0, data.Length);
            ms.Position = 0;
            LicenseCipher endecr = new LicenseCipher();
            byte[] l_conf_id = endecr.EncryptWithKey(ms, key, true);

            return Convert.ToBase64String(l_conf_id);
        }
    }
}
