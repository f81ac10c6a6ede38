/*
 * Saves and loads serialized objects as files, each with one backup beside it named by appending
 * ".old". SaveClearFile serializes with BinaryFormatter, inverts every bit, and moves the previous
 * file to the backup before writing; LoadFromClearPath reverses those steps. LoadFromEncryptedPath
 * instead reads files that DesEncryption can decrypt. Both loaders fall back once to the backup
 * when the main file is missing, unreadable or yields nothing, and they first copy the backup over
 * the main file. Most failures are logged and produce a null result.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ElbeLor.GameEngine.Libs.Log;

namespace ElbeLor.GameEngine.Libs.DataStore
{
    public class FileIOHelper
    {
        /// <summary>
        /// Created when the class is first used; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static readonly FileIOHelper instance = new FileIOHelper();

        /// <summary>
        /// Used only by the encrypted load path.
        /// </summary>
        private readonly DesEncryption _encryption = new DesEncryption();

        private FileIOHelper()
        {
        }

        public static FileIOHelper Instance
        {
            get { return instance; }
        }

        public void SaveClearFile(string filePath, object data)
        {
            try
            {
                var filePathOld = filePath + ".old";
                // Serialized before any file is touched, so a serialization failure leaves both
                // files as they were.
                var bytes = Serialize(data);

                if (File.Exists(filePath))
                {
                    // File.Move throws when the target exists, so any older backup is deleted
                    // first; the previous save then survives as the backup.
                    if (File.Exists(filePathOld))
                    {
                        File.Delete(filePathOld);
                    }
                    File.Move(filePath, filePathOld);
                }

                // Bitwise NOT on every byte: 0x0F is written as 0xF0. Applying it twice restores
                // the original, which is how DeserializeFromClearBytes undoes it.
                for (var i = 0; i < bytes.Length; i++)
                {
                    bytes[i] = (byte) ~bytes[i];
                }
                File.WriteAllBytes(filePath, bytes);
                LogManager.Debug(LogTags.IO, "FileIOHelper > WriteAllBytes file: {0} - bytes: {1}", filePath, bytes.Length.ToString());
            }
            catch (Exception ex)
            {
                LogManager.Error(LogTags.IO, "FileIOHelper > Saving clearly to: {0}", ex);
            }
        }

        /// <summary>
        /// Decryption and deserialization errors are both caught here and returned as null, which
        /// the loaders treat as a reason to try the backup.
        /// </summary>
        public object DeserializeFromEncryptedBytes(byte[] readBytes, bool useOldKey = false)
        {
            object dataSchema = null;
            try
            {
                var decryptedData = _encryption.Decrypt(readBytes);
                dataSchema = Deserialize(decryptedData);
            }
            catch (Exception ex)
            {
                LogManager.Error(LogTags.IO, "FileIOHelper > Could not deserialize bytes using decryption! {0}", ex);
            }

            return dataSchema;
        }

        public object DeserializeFromClearBytes(byte[] readBytes, bool useOldKey = false)
        {
            object dataSchema = null;
            try
            {
                // Inverts the caller's array in place, so after the call readBytes no longer holds
                // the file's bytes.
                for (var i = 0; i < readBytes.Length; i++)
                {
                    readBytes[i] = (byte) ~readBytes[i];
                }
                dataSchema = Deserialize(readBytes);
            }
            catch (Exception ex)
            {
                LogManager.Error(LogTags.IO, "FileIOHelper > Could not deserialize with clear bytes! {0}", ex);
            }

            return dataSchema;
        }

        /// <summary>
        /// Copies rather than moves, so the backup is kept; if no backup exists, the main file is
        /// left untouched.
        /// </summary>
        private static void CopyBackupToOriginal(string filePath, string filePathOld)
        {
            LogManager.Debug(LogTags.IO, "FileIOHelper > Backup file is promoted as original file.");

            if (File.Exists(filePathOld))
            {
                File.Delete(filePath);
                File.Copy(filePathOld, filePath);
            }
        }

        /// <summary>
        /// tryOld is true on the first call and false on the recursive one, so at most one fallback
        /// happens and the backup's own ".old.old" is never consulted.
        /// </summary>
        public object LoadFromEncryptedPath(string filePath, bool tryOld = true)
        {
            object dataSchema = null;
            var filePathOld = filePath + ".old";
            if (File.Exists(filePath))
            {
                LogManager.Debug(LogTags.IO, "FileIOHelper > (ENC) Reading file: {0}", filePath);
                try
                {
                    dataSchema = DeserializeFromEncryptedBytes(File.ReadAllBytes(filePath));
                    // A null here means decryption or deserialization failed, since those errors
                    // never propagate out of DeserializeFromEncryptedBytes.
                    if (dataSchema == null && tryOld)
                    {
                        LogManager.Debug(LogTags.IO, "FileIOHelper > (ENC) Will try to load from backup file.: {0} since nothing is read!", filePathOld);
                        CopyBackupToOriginal(filePath, filePathOld);
                        // Loads from the backup path, whose content now matches the restored main
                        // file; with no backup, this finds no file and returns null.
                        return LoadFromEncryptedPath(filePathOld, false);
                    }
                }
                catch (Exception e)
                {
                    // Reached mainly when reading the file itself fails, because deserialization
                    // errors are already turned into null.
                    LogManager.Warning(LogTags.IO, "FileIOHelper > Could not load data file,  perhaps first time loading Error:{0}", e.Message);
                    if (tryOld)
                    {
                        LogManager.Warning(LogTags.IO, "FileIOHelper > (ENC) Will try to load from backup file.: {0} due to error: {1}", filePathOld, e.Message);
                        CopyBackupToOriginal(filePath, filePathOld);
                        return LoadFromEncryptedPath(filePathOld, false);
                    }
                }
            }
            else if (tryOld && File.Exists(filePathOld))
            {
                // The main file is missing but a backup exists, so the backup is restored as the
                // main file before it is loaded.
                CopyBackupToOriginal(filePath, filePathOld);
                return LoadFromEncryptedPath(filePathOld, false);
            }
            else
            {
                LogManager.Debug(LogTags.IO, "FileIOHelper > (ENC) File not found:{0}", filePath);
            }

            return dataSchema;
        }

        /// <summary>
        /// Same fallback order as LoadFromEncryptedPath, but the bytes are bit-inverted instead of
        /// decrypted.
        /// </summary>
        public object LoadFromClearPath(string filePath, bool tryOld = true)
        {
            object dataSchema = null;
            var filePathOld = filePath + ".old";
            if (File.Exists(filePath))
            {
                try
                {
                    byte[] loadedData = File.ReadAllBytes(filePath);
                    LogManager.Debug(LogTags.IO, "FileIOHelper > Reading file: {0} - bytes: {1}", filePath, loadedData.Length.ToString());
                    dataSchema = DeserializeFromClearBytes(loadedData, false);
                    if (dataSchema == null && tryOld)
                    {
                        LogManager.Debug(LogTags.IO, "FileIOHelper > Will try to load from backup file.: {0} since nothing is read!", filePathOld);
                        CopyBackupToOriginal(filePath, filePathOld);
                        return LoadFromClearPath(filePathOld, false);
                    }
                }
                catch (Exception e)
                {
                    LogManager.Warning(LogTags.IO, "FileIOHelper > Could not load data file,  perhaps first time loading Error:{0}", e.Message);
                    if (tryOld)
                    {
                        LogManager.Warning(LogTags.IO, "FileIOHelper > Will try to load from backup file.: {0} due to error: {1}", filePathOld, e.Message);
                        CopyBackupToOriginal(filePath, filePathOld);
                        return LoadFromClearPath(filePathOld, false);
                    }
                }
            }
            else if (tryOld && File.Exists(filePathOld))
            {
                CopyBackupToOriginal(filePath, filePathOld);
                return LoadFromClearPath(filePathOld, false);
            }
            else
            {
                LogManager.Debug(LogTags.IO, "FileIOHelper > File not found:{0}", filePath);
            }

            return dataSchema;
        }

        /// <summary>
        /// On an exception, retry gives one more attempt; a second failure is logged and rethrown
        /// to the caller.
        /// </summary>
        public static byte[] Serialize(object data, bool retry = true)
        {
            byte[] serializedData;
            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                try
                {
                    formatter.Serialize(ms, data);
                }
                catch (Exception ex)
                {
                    if (retry)
                    {
                        return Serialize(data, false);
                    }
                    LogManager.Error(LogTags.IO, "FileIOHelper > Can not serialize: {0}", ex);
                    throw;
                }
                // Rewinds after writing so that Read copies from the start into an array sized
                // exactly to the stream.
                ms.Position = 0;
                var serializedBytes = new byte[ms.Length];
                ms.Read(serializedBytes, 0, (int) ms.Length);
                serializedData = serializedBytes;
            }
            return serializedData;
        }

        public static object Deserialize(byte[] bytes)
        {
            object data;
            using (var ms = new MemoryStream(bytes))
            {
                var formatter = new BinaryFormatter();
                // There is no catch here: a malformed stream throws to the caller, and both
                // Deserialize*Bytes methods catch it.
                data = formatter.Deserialize(ms);
            }

            return data;
        }
    }
}
