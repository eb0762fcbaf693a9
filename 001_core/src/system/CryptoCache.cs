/*
 * Version-keyed cache whose payload files are passed through Crypto.AESEncrypt with a key fixed at
 * construction, named by the hashed source key, and tracked in an index file mapping each hashed
 * key to a ulong version. cache always encrypts and overwrites, then saves the index. load and
 * loadWithDecompress read only after isCached confirms that the stored version equals the
 * requested one and the file exists. isCached also cleans up as it checks, deleting files with no
 * entry or another version and dropping entries with no file. There is no expiry, hash check or
 * PlayerPrefs mode here.
 */
namespace core.system
{
    using core.foundation;
    using core.system.crypto;
    using core.system.io;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;

    public class CryptoCache : CDisposable
    {
        private string infopath;

        /// <summary>
        /// Key passed to Crypto.AESEncrypt and Crypto.AESDecrypt; set only when it is at least 32
        /// characters long.
        /// </summary>
        private string _crypto_key;

        /// <summary>
        /// Index from hashed key to stored version, loaded from infopath and rewritten in full
        /// after each change.
        /// </summary>
        private Dictionary<string, ulong> info;

        public string CachedPath
        {
            get;
            private set;
        }

        public CryptoCache(string aCachingDir, string aCryptoKey)
        {
            // A null, empty or shorter-than-32-character key returns at once, leaving the key,
            // both paths and the index null.
            if (string.IsNullOrEmpty(aCryptoKey) || aCryptoKey.Length < 32)
            {
                return;
            }
            this._crypto_key = aCryptoKey;
            this.infopath = FileKit.documentPath + (aCachingDir.StartsWith("/") ? "" : "/") + aCachingDir;
            // A leading slash places the payload directory under cachesPath, while a relative name
            // uses libraryPath; the index file always sits under documentPath.
            if (aCachingDir.StartsWith("/"))
            {
                this.CachedPath = FileKit.cachesPath + aCachingDir;
            }
            else
            {
                this.CachedPath = FileKit.libraryPath + "/" + aCachingDir;
            }
            if (!Directory.Exists(this.CachedPath))
            {
                Directory.CreateDirectory(this.CachedPath);
            }
            if (File.Exists(this.infopath))
            {
                this.info = FileKit.load<Dictionary<string, ulong>>(this.infopath);
            }
            if (this.info == null)
            {
                this.info = new Dictionary<string, ulong>();
            }
        }

        /// <summary>
        /// Writes unconditionally, replacing any existing file and version for the key; returns
        /// false if encryption, the file write or the index save throws.
        /// </summary>
        public bool cache(string sourceKey, byte[] data, ulong version)
        {
            try
            {
                string hashKeyByUniqueValue = Crypto.GetHashKeyByUniqueValue(sourceKey);
                File.WriteAllBytes(this.CachedPath + "/" + hashKeyByUniqueValue, Crypto.AESEncrypt(data, this._crypto_key));
                lock (this.info)
                {
                    if (this.info.ContainsKey(hashKeyByUniqueValue))
                    {
                        this.info[hashKeyByUniqueValue] = version;
                    }
                    else
                    {
                        this.info.Add(hashKeyByUniqueValue, version);
                    }
                    FileKit.save<Dictionary<string, ulong>>(this.infopath, this.info);
                }
                return true;
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Defers the write by one yield when driven as a Unity coroutine; the result of cache is
        /// discarded.
        /// </summary>
        public IEnumerator coroutineCache(string sourceKey, byte[] data, ulong version)
        {
            yield return null;
            this.cache(sourceKey, data, version);
        }

        protected override void FreeManagedObjects()
        {
            if (this.info != null)
            {
                // Keys are copied so removing entries does not disturb the enumeration.
                List<string> list = new List<string>(this.info.Keys);
                using (List<string>.Enumerator enumerator = list.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        string current = enumerator.Current;
                        this.info.Remove(current);
                    }
                }
                this.info.Clear();
                this.info = null;
            }
        }

        /// <summary>
        /// True only when the index holds exactly this version and the file exists. Example: the
        /// index says 7 and the caller asks for 8, so the file and entry are deleted and false is
        /// returned, making the next cache call a clean write.
        /// </summary>
        public bool isCached(string sourceKey, ulong version)
        {
            string hashKeyByUniqueValue = Crypto.GetHashKeyByUniqueValue(sourceKey);
            // A missing directory is recreated and reported as not cached.
            if (!Directory.Exists(this.CachedPath))
            {
                Directory.CreateDirectory(this.CachedPath);
                return false;
            }
            // A file with no index entry is treated as an orphan and deleted.
            if (!this.info.ContainsKey(hashKeyByUniqueValue))
            {
                if (File.Exists(this.CachedPath + "/" + hashKeyByUniqueValue))
                {
                    File.Delete(this.CachedPath + "/" + hashKeyByUniqueValue);
                }
                return false;
            }
            if (this.info[hashKeyByUniqueValue] != version)
            {
                if (File.Exists(this.CachedPath + "/" + hashKeyByUniqueValue))
                {
                    File.Delete(this.CachedPath + "/" + hashKeyByUniqueValue);
                }
                this.info.Remove(hashKeyByUniqueValue);
                FileKit.save<Dictionary<string, ulong>>(this.infopath, this.info);
                return false;
            }
            // An index entry without a file is dropped, so the next check goes straight to the
            // no-entry branch.
            if (File.Exists(this.CachedPath + "/" + hashKeyByUniqueValue))
            {
                return true;
            }
            lock (this.info)
            {
                this.info.Remove(hashKeyByUniqueValue);
                FileKit.save<Dictionary<string, ulong>>(this.infopath, this.info);
            }
            return false;
        }

        /// <summary>
        /// Reads and decrypts the file for a matching version; a mismatch, a missing file, a null
        /// decrypt result or any exception gives null.
        /// </summary>
        public byte[] load(string sourceKey, ulong version)
        {
            try
            {
                if (this.isCached(sourceKey, version))
                {
                    byte[] bytes = Crypto.AESDecrypt(File.ReadAllBytes(this.CachedPath + "/" + Crypto.GetHashKeyByUniqueValue(sourceKey)), this._crypto_key);
                    if (bytes != null)
                    {
                        return bytes;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Same as load but passes the decrypted bytes through QuickLZ.decompress, so the payload
        /// must have been compressed before cache was called; cache itself does not compress.
        /// </summary>
        public byte[] loadWithDecompress(string sourceKey, ulong version)
        {
            try
            {
                if (this.isCached(sourceKey, version))
                {
                    byte[] bytes = QuickLZ.decompress(Crypto.AESDecrypt(File.ReadAllBytes(this.CachedPath + "/" + Crypto.GetHashKeyByUniqueValue(sourceKey)), this._crypto_key));
                    if (bytes != null)
                    {
                        return bytes;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Deletes the file and index entry whatever their version; the index is saved only when an
        /// entry was present.
        /// </summary>
        public void remove(string sourceKey)
        {
            string hashKeyByUniqueValue = Crypto.GetHashKeyByUniqueValue(sourceKey);
            if (File.Exists(this.CachedPath + "/" + hashKeyByUniqueValue))
            {
                File.Delete(this.CachedPath + "/" + hashKeyByUniqueValue);
            }
            if (this.info == null)
            {
                return;
            }
            lock (this.info)
            {
                if (this.info.ContainsKey(hashKeyByUniqueValue))
                {
                    this.info.Remove(hashKeyByUniqueValue);
                    FileKit.save<Dictionary<string, ulong>>(this.infopath, this.info);
                }
            }
        }
    }
}
