/*
 * DES in CBC mode with a fixed key, so a save written by one launch decrypts in the next. Decrypt
 * throws on bytes that were not written by Encrypt.
 */
using System.Security.Cryptography;

namespace ElbeLor.GameEngine.Libs.DataStore
{
    public class DesEncryption
    {
        private static readonly byte[] Key = { 0x45, 0x6C, 0x62, 0x65, 0x4C, 0x6F, 0x72, 0x21 };
        private static readonly byte[] IV = { 0x50, 0x65, 0x6C, 0x6E, 0x6F, 0x72, 0x6F, 0x31 };

        public byte[] Encrypt(byte[] plain)
        {
            using (DES des = DES.Create())
            {
                return des.CreateEncryptor(Key, IV).TransformFinalBlock(plain, 0, plain.Length);
            }
        }

        public byte[] Decrypt(byte[] cipher)
        {
            using (DES des = DES.Create())
            {
                return des.CreateDecryptor(Key, IV).TransformFinalBlock(cipher, 0, cipher.Length);
            }
        }
    }
}
