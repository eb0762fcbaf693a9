/*
 * Stores byte and text payloads under hashed file names in a per-instance directory, and keeps an
 * index file that maps each hashed key to a number whose meaning depends on CACHE_TYPE: an expiry
 * moment for EXPIRABLE and a version for VERSION_CONTROL. PLAYER_PREFS bypasses files and keeps
 * text in Unity PlayerPrefs. Lookups go through cached_state, which returns -1 when nothing usable
 * exists, -2 when an entry is stale or fails a hash check, and 0 when it can be read; the load
 * methods read only on 0. The cache and cacheText writers skip the write when cached_state reports
 * 0, unless overwrite is set. cached_state also repairs the index by dropping entries whose file
 * has vanished.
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

    public class Cache : CDisposable
    {
        /// <summary>
        /// Decides which writer overloads accept data: EXPIRABLE takes the long-expiry overloads,
        /// VERSION_CONTROL the int-version ones, and PLAYER_PREFS only the expiry cacheText, which
        /// then writes to PlayerPrefs.
        /// </summary>
        public enum CACHE_TYPE
        {
            EXPIRABLE,
            VERSION_CONTROL,
            PLAYER_PREFS
        }

        /// <summary>
        /// Path of the index file; null in PLAYER_PREFS mode.
        /// </summary>
        private string infopath;

        /// <summary>
        /// Index from hashed key to expiry moment or version, loaded from infopath and rewritten in
        /// full after each change; writers lock on this map itself.
        /// </summary>
        private Dictionary<string, long> info;

        /// <summary>
        /// Content hashes already matched per hashed key; they are kept only in memory, so each new
        /// instance checks files again.
        /// </summary>
        private Dictionary<string, uint> _cached_hashes;

        public Cache.CACHE_TYPE cachingType;

        /// <summary>
        /// Directory holding the payload files, each named by the hashed source key; null in
        /// PLAYER_PREFS mode.
        /// </summary>
        public string CachedPath
        {
            get;
            private set;
        }

        public Cache(string aCachingDir, Cache.CACHE_TYPE cachingType)
        {
            this.cachingType = cachingType;
            // PLAYER_PREFS returns before any path or map is set, so infopath, CachedPath, info
            // and _cached_hashes all stay null in that mode.
            if (cachingType == Cache.CACHE_TYPE.PLAYER_PREFS)
            {
                return;
            }

            // The info file lives under the documents path while the data files live under the
            // library path. Both derive from the same directory name, joined with one slash.
            this.infopath = FileKit.documentPath + (aCachingDir.StartsWith("/") ? "" : "/") + aCachingDir;
            if (aCachingDir.StartsWith("/"))
            {
                this.CachedPath = FileKit.libraryPath + aCachingDir;
            }
            else
            {
                this.CachedPath = FileKit.libraryPath + "/" + aCachingDir;
            }

            if (!Directory.Exists(this.CachedPath))
            {
                Directory.CreateDirectory(this.CachedPath);
            }

            // A missing file or a load that yields null both fall through to an empty index.
            if (File.Exists(this.infopath))
            {
                this.info = FileKit.load<Dictionary<string, long>>(this.infopath);
            }
            if (this.info == null)
            {
                this.info = new Dictionary<string, long>();
            }

            if (this._cached_hashes == null)
            {
                this._cached_hashes = new Dictionary<string, uint>();
            }

            // For EXPIRABLE caches, entries already past their moment are purged before first use.
            this.removeExpired();
        }

        /// <summary>
        /// Expiry overload. C# prefers the exact int match, so a call such as cache(key, data, 5)
        /// binds to the version overload below; pass a long such as 5L to reach this one.
        /// cached_state compares the stored number directly with Core's timestamp, so it acts as an
        /// absolute moment, and 0 never expires. Returns false on null data, a type other than
        /// EXPIRABLE, a usable entry without overwrite, or any exception.
        /// </summary>
        public bool cache(string sourceKey, byte[] data, long expiresInSeconds = 0, bool overwrite = false)
        {
            if (data == null)
            {
                return false;
            }
            if (this.cachingType != Cache.CACHE_TYPE.EXPIRABLE)
            {
                return false;
            }
            try
            {
                // Both -1 (missing) and -2 (expired) allow a fresh write; state 0 without
                // overwrite returns false.
                if (overwrite || this.cached_state(sourceKey, -1, 0, 0) < 0)
                {
                    // Removing first clears the old file, index entry and matched hash, so a hash
                    // recorded for the old bytes cannot approve the new ones.
                    this.remove(sourceKey);
                    string hashKeyByUniqueValue = Crypto.GetHashKeyByUniqueValue(sourceKey);
                    // The file is written before the index is touched; if the write throws, the
                    // key is left with no index entry because remove already dropped it.
                    File.WriteAllBytes(this.CachedPath + "/" + hashKeyByUniqueValue, data);
                    lock (this.info)
                    {
                        if (this.info.ContainsKey(hashKeyByUniqueValue))
                        {
                            this.info[hashKeyByUniqueValue] = expiresInSeconds;
                        }
                        else
                        {
                            this.info.Add(hashKeyByUniqueValue, expiresInSeconds);
                        }
                        FileKit.save<Dictionary<string, long>>(this.infopath, this.info);
                    }
                    return true;
                }
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Defers cache by one yield so that, when run as a Unity coroutine, the write happens on a
        /// later frame; the result of cache is discarded.
        /// </summary>
        public IEnumerator coroutineCache(string sourceKey, byte[] data, long expiresInSeconds = 0, bool overwrite = false)
        {
            yield return null;
            if (data ==null)
            {
                yield break;
            }
            this.cache(sourceKey, data, expiresInSeconds, overwrite);
        }

        /// <summary>
        /// Version overload with the same flow as the expiry one, accepted only by VERSION_CONTROL
        /// caches; the int version is widened to long in the index.
        /// </summary>
        public bool cache(string sourceKey, byte[] data, int version, bool overwrite = false)
        {
            if (data == null)
            {
                return false;
            }
            if (this.cachingType != Cache.CACHE_TYPE.VERSION_CONTROL)
            {
                return false;
            }
            try
            {
                // Given a version, cached_state returns -1 for a file with no index entry and -2
                // for a different stored version, and both trigger a rewrite.
                if (overwrite || this.cached_state(sourceKey, version, 0, 0) < 0)
                {
                    this.remove(sourceKey);
                    string hashKeyByUniqueValue = Crypto.GetHashKeyByUniqueValue(sourceKey);
                    File.WriteAllBytes(this.CachedPath + "/" + hashKeyByUniqueValue, data);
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
                        FileKit.save<Dictionary<string, long>>(this.infopath, this.info);
                    }
                    return true;
                }
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        public IEnumerator coroutineCache(string sourceKey, byte[] data, int version, bool overwrite = false)
        {
            yield return null;
            if (data ==null)
            {
                yield break;
            }
            this.cache(sourceKey, data, version, overwrite);
        }

        /// <summary>
        /// Returns where the payload for source_key would live, whether or not it exists,
        /// recreating the directory if needed.
        /// </summary>
        public string get_path(string source_key)
        {
            if (this.cachingType == Cache.CACHE_TYPE.PLAYER_PREFS)
            {
                return null;
            }
            if (!Directory.Exists(this.CachedPath))
            {
                Directory.CreateDirectory(this.CachedPath);
            }
            return this.CachedPath + "/" + Crypto.GetHashKeyByUniqueValue(source_key);
        }

        /// <summary>
        /// Size in bytes of the stored file; 0 when it is absent, in PLAYER_PREFS mode, or when the
        /// directory had to be recreated. Expiry and version are not checked.
        /// </summary>
        public long get_size(string source_key)
        {
            if (this.cachingType == Cache.CACHE_TYPE.PLAYER_PREFS)
            {
                return 0;
            }
            if (!Directory.Exists(this.CachedPath))
            {
                Directory.CreateDirectory(this.CachedPath);
                return 0;
            }
            string hashKeyByUniqueValue = Crypto.GetHashKeyByUniqueValue(source_key);
            if (File.Exists(this.CachedPath + "/" + hashKeyByUniqueValue))
            {
                FileInfo fileInfo = new FileInfo(this.CachedPath + "/" + hashKeyByUniqueValue);
                if (fileInfo != null)
                {
                    return fileInfo.Length;
                }
            }
            return 0;
        }

        /// <summary>
        /// Disposal purges expired files for EXPIRABLE caches, then empties both maps and sets them
        /// to null, so later calls that read info throw and the try blocks in the writers turn that
        /// into false.
        /// </summary>
        protected override void FreeManagedObjects()
        {
            if (this.cachingType == Cache.CACHE_TYPE.EXPIRABLE)
            {
                this.removeExpired();
            }
            if (this.info != null)
            {
                // Keys are copied first because removing entries from a Dictionary while
                // enumerating its own Keys throws.
                List<string> infoKeys = new List<string>(this.info.Keys);
                using (List<string>.Enumerator infoEnumerator = infoKeys.GetEnumerator())
                {
                    while (infoEnumerator.MoveNext())
                    {
                        string infoKey = infoEnumerator.Current;
                        this.info.Remove(infoKey);
                    }
                }
                this.info.Clear();
                this.info = null;
            }
            if (this._cached_hashes != null)
            {
                List<string> hashKeys = new List<string>(this._cached_hashes.Keys);
                using (List<string>.Enumerator hashEnumerator = hashKeys.GetEnumerator())
                {
                    while (hashEnumerator.MoveNext())
                    {
                        string hashKey = hashEnumerator.Current;
                        this._cached_hashes.Remove(hashKey);
                    }
                }
                this._cached_hashes.Clear();
                this._cached_hashes = null;
            }
        }

        /// <summary>
        /// Records a version for an existing file without rewriting it and saves the index. A
        /// non-zero hash is stored as already matched, so cached_state with that same hash and a
        /// non-zero seed skips hashing the file. In PLAYER_PREFS mode info is null, the lock throws
        /// and the method returns false.
        /// </summary>
        public bool update_hash(string source_key, int version, uint hash = 0)
        {
            try
            {
                string hashKeyByUniqueValue = Crypto.GetHashKeyByUniqueValue(source_key);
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
                    FileKit.save<Dictionary<string, long>>(this.infopath, this.info);
                }
                if (hash > 0)
                {
                    if (this._cached_hashes.ContainsKey(hashKeyByUniqueValue))
                    {
                        this._cached_hashes[hashKeyByUniqueValue] = hash;
                    }
                    else
                    {
                        this._cached_hashes.Add(hashKeyByUniqueValue, hash);
                    }
                }
                return true;
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Readers and writers all decide through this. Returns -1 when the file is missing, or
        /// when a version other than -1 is given but the key has no index entry; -2 when the entry
        /// is expired, its version differs, or a supplied hash does not match; 0 otherwise.
        /// PLAYER_PREFS mode only checks that the key exists and never returns -2.
        /// </summary>
        public int cached_state(string source_key, int version = -1, uint hash = 0, uint seed = 0)
        {
            string hashKeyByUniqueValue = Crypto.GetHashKeyByUniqueValue(source_key);
            if(this.cachingType == Cache.CACHE_TYPE.PLAYER_PREFS)
            {
                return  (PlayerPrefs.HasKey(hashKeyByUniqueValue)  ? 0  : -1);
            }
            bool isMissing = true;
            // A missing directory is recreated and the key is treated as missing.
            if (!Directory.Exists(this.CachedPath))
            {
                Directory.CreateDirectory(this.CachedPath);
            }
            else
            {
                if (File.Exists(this.CachedPath + "/" + hashKeyByUniqueValue))
                {
                    isMissing = false;
                }
            }
            // An index entry or matched hash left for a vanished file is dropped and the index
            // saved, so the key reads as never cached.
            if (isMissing)
            {
                if (this.info.ContainsKey(hashKeyByUniqueValue))
                {
                    lock (this.info)
                    {
                        this.info.Remove(hashKeyByUniqueValue);
                        FileKit.save<Dictionary<string, long>>(this.infopath, this.info);
                    }
                }
                if (this._cached_hashes.ContainsKey(hashKeyByUniqueValue))
                {
                    this._cached_hashes.Remove(hashKeyByUniqueValue);
                }
                return -1;
            }
            bool isInvalid = true;
            if (this.info.ContainsKey(hashKeyByUniqueValue))
            {
                // Example: stored 500 with timestamp 600 is expired and gives -2; a stored 0 or
                // negative value never expires. A VERSION_CONTROL lookup with version -1 also
                // takes this timestamp rule.
                if (version == -1 || this.cachingType == Cache.CACHE_TYPE.EXPIRABLE)
                {
                    isInvalid = (this.info[hashKeyByUniqueValue] > 0L) ? ((long)CSingleton<Core>.Instance.timestamp() > this.info[hashKeyByUniqueValue]) : false;
                }
                else
                {
                    // Example: stored 3 and requested 4 give -2, which makes the version writers
                    // replace the file.
                    isInvalid = (this.info[hashKeyByUniqueValue] != version);
                }
            }
            else
            {
                // A file with no index entry counts as usable only when no version was requested.
                if (version != -1)
                {
                    return -1;
                }
                isInvalid = false;
            }
            // The content check runs only for an entry that is still valid, and only when both
            // hash and seed are non-zero.
            if (!isInvalid && hash > 0u && seed > 0u)
            {
                // A hash that already matched is compared without touching the file.
                if (this._cached_hashes.ContainsKey(hashKeyByUniqueValue))
                {
                    if (hash != this._cached_hashes[hashKeyByUniqueValue])
                    {
                        isInvalid = true;
                    }
                }
                else
                {
                    string path = this.CachedPath + "/" + hashKeyByUniqueValue;
                    // The first check for this key hashes the whole file with seed, and a match is
                    // remembered for later calls.
                    uint fileHash = Crypto.xxxHash(path, -1, seed);
                    if (hash == fileHash)
                    {
                        this._cached_hashes.Add(hashKeyByUniqueValue, hash);
                    }
                    else
                    {
                        isInvalid = true;
                    }
                }
            }
            if (isInvalid)
            {
                return -2;
            }
            return 0;
        }

        /// <summary>
        /// Deletes the file, index entry and matched hash for sourceKey, or the PlayerPrefs key in
        /// that mode; the index file is saved only when an entry was actually removed.
        /// </summary>
        public void remove(string sourceKey)
        {
            string hashKeyByUniqueValue = Crypto.GetHashKeyByUniqueValue(sourceKey);
            if (this.cachingType == Cache.CACHE_TYPE.PLAYER_PREFS)
            {
                if (PlayerPrefs.HasKey(hashKeyByUniqueValue))
                {
                    PlayerPrefs.DeleteKey(hashKeyByUniqueValue);
                }
                
                return;
            }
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
                    FileKit.save<Dictionary<string, long>>(this.infopath, this.info);
                }
                if (this._cached_hashes != null && this._cached_hashes.ContainsKey(hashKeyByUniqueValue))
                {
                    this._cached_hashes.Remove(hashKeyByUniqueValue);
                }
            }
        }

        /// <summary>
        /// Deletes each EXPIRABLE entry whose stored moment is positive and earlier than Core's
        /// timestamp, but only if its file still exists; entries without a file are left for
        /// cached_state to drop. The index is saved once at the end if anything was removed, and
        /// nothing happens when Core's singleton is null.
        /// </summary>
        public void removeExpired()
        {
            if (this.info != null && this.info.Count > 0 && CSingleton<Core>.Instance != null)
            {
                if (this.cachingType == Cache.CACHE_TYPE.EXPIRABLE)
                {
                    ulong now = CSingleton<Core>.Instance.timestamp();
                    bool removedAny = false;
                    // Iterates over a copy of the keys so entries can be removed from info inside
                    // the loop.
                    List<string> list = new List<string>(this.info.Keys);
                    using (List<string>.Enumerator enumerator = list.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            string current = enumerator.Current;
                            if (this.info[current] > 0L && this.info[current] < (long)now && File.Exists(this.CachedPath + "/" + current))
                            {
                                File.Delete(this.CachedPath + "/" + current);
                                this.info.Remove(current);
                                this._cached_hashes.Remove(current);
                                removedAny = true;
                            }
                        }
                    }
                    if (removedAny)
                    {
                        lock (this.info)
                        {
                            FileKit.save<Dictionary<string, long>>(this.infopath, this.info);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the index file and the whole payload directory, then recreates the directory
        /// empty. info is replaced only when the index file existed; the matched-hash map is always
        /// reset.
        /// </summary>
        public void clearAll()
        {
            if (this.cachingType == Cache.CACHE_TYPE.PLAYER_PREFS)
            {
                return;
            }
            if (File.Exists(this.infopath))
            {
                File.Delete(this.infopath);
                this.info = new Dictionary<string, long>();
            }
            this._cached_hashes = new Dictionary<string, uint>();
            if (Directory.Exists(this.CachedPath))
            {
                Directory.Delete(this.CachedPath, true);
            }
            Directory.CreateDirectory(this.CachedPath);
        }

        /// <summary>
        /// Returns the raw bytes only when cached_state reports 0 for the given version; any other
        /// state or a read failure gives null.
        /// </summary>
        public byte[] load(string sourceKey, int version = -1)
        {
            try
            {
                if (this.cached_state(sourceKey, version, 0, 0) == 0)
                {
                    byte[] bytes = File.ReadAllBytes(this.CachedPath + "/" + Crypto.GetHashKeyByUniqueValue(sourceKey));
                    if (bytes!= null)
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
        /// Opens the cached file as an AssetBundle under the same state rule; null when the state
        /// is not 0 or opening throws.
        /// </summary>
        public UnityEngine.AssetBundle loadAssetBundle(string sourceKey, int version = -1)
        {
            try
            {
                if (this.cached_state(sourceKey, version, 0, 0) == 0)
                {
                    return UnityEngine.AssetBundle.LoadFromFile(this.CachedPath + "/" + Crypto.GetHashKeyByUniqueValue(sourceKey));
                }
            }
            catch (System.Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Asynchronous variant; the caller must wait on or poll the returned request, and null
        /// means there is no usable entry.
        /// </summary>
        public UnityEngine.AssetBundleCreateRequest loadAssetBundleAsync(string sourceKey, int version = -1)
        {
            try
            {
                if (this.cached_state(sourceKey, version, 0, 0) == 0)
                {
                    return UnityEngine.AssetBundle.LoadFromFileAsync(this.CachedPath + "/" + Crypto.GetHashKeyByUniqueValue(sourceKey));
                }
            }
            catch (System.Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// In PLAYER_PREFS mode the string is stored under the hashed key at once, ignoring expiry
        /// and overwrite; otherwise the expiry cache rules apply and the payload is written as text
        /// instead of bytes.
        /// </summary>
        public bool cacheText(string sourceKey, string data, long expiresInSeconds = 0, bool overwrite = false)
        {
            string hashKeyByUniqueValue = Crypto.GetHashKeyByUniqueValue(sourceKey);
            if (this.cachingType == Cache.CACHE_TYPE.PLAYER_PREFS)
            {
                
                PlayerPrefs.SetString(hashKeyByUniqueValue, data);
                
                return true;
            }
            if (this.cachingType != Cache.CACHE_TYPE.EXPIRABLE)
            {
                return false;
            }
            try
            {
                if (overwrite || this.cached_state(sourceKey, -1, 0, 0) < 0)
                {
                    this.remove(sourceKey);
                    File.WriteAllText(this.CachedPath + "/" + hashKeyByUniqueValue, data);
                    lock (this.info)
                    {
                        if (this.info.ContainsKey(hashKeyByUniqueValue))
                        {
                            this.info[hashKeyByUniqueValue] = expiresInSeconds;
                        }
                        else
                        {
                            this.info.Add(hashKeyByUniqueValue, expiresInSeconds);
                        }
                        FileKit.save<Dictionary<string, long>>(this.infopath, this.info);
                    }
                    return true;
                }
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Unlike coroutineCache, passes null data straight through to cacheText.
        /// </summary>
        public IEnumerator coroutineCacheText(string sourceKey, string data, long expiresInSeconds = 0, bool overwrite = false)
        {
            yield return null;
            this.cacheText(sourceKey, data, expiresInSeconds, overwrite);
        }

        /// <summary>
        /// Version text writer; returns false for both EXPIRABLE and PLAYER_PREFS caches.
        /// </summary>
        public bool cacheText(string sourceKey, string data, int version, bool overwrite = false)
        {
            if (this.cachingType != Cache.CACHE_TYPE.VERSION_CONTROL)
            {
                return false;
            }
            try
            {
                if (overwrite || this.cached_state(sourceKey, version, 0, 0) < 0)
                {
                    this.remove(sourceKey);
                    string hashKeyByUniqueValue = Crypto.GetHashKeyByUniqueValue(sourceKey);
                    File.WriteAllText(this.CachedPath + "/" + hashKeyByUniqueValue, data);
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
                        FileKit.save<Dictionary<string, long>>(this.infopath, this.info);
                    }
                    return true;
                }
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        public IEnumerator coroutineCacheText(string sourceKey, string data, int version, bool overwrite = false)
        {
            yield return null;
            this.cacheText(sourceKey, data, version, overwrite);
        }

        /// <summary>
        /// PLAYER_PREFS lookups return the stored string, or null when the key is absent; file
        /// lookups return text only for state 0.
        /// </summary>
        public string loadText(string sourceKey, int version = -1)
        {
            string hashKeyByUniqueValue = Crypto.GetHashKeyByUniqueValue(sourceKey);
            if (this.cachingType == Cache.CACHE_TYPE.PLAYER_PREFS)
            {
                if (PlayerPrefs.HasKey(hashKeyByUniqueValue))
                {
                    return PlayerPrefs.GetString(hashKeyByUniqueValue, string.Empty);
                }
                return null;
            }
            try
            {
                if (this.cached_state(sourceKey, version, 0, 0) == 0)
                {
                    return File.ReadAllText(this.CachedPath + "/" + hashKeyByUniqueValue);
                }
            }
            catch (System.Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Decodes the cached bytes only when they start with the PNG signature or the JPEG start
        /// marker; anything else, or fewer than four bytes, gives null.
        /// </summary>
        public Texture2D loadTexture(string sourceKey, int version = -1)
        {
            Texture2D result = null;
            TextureFormat format = TextureFormat.ARGB32;
            byte[] bytes = this.load(sourceKey, version);
            bool isValid = false;
            if (bytes != null && bytes.Length >= 4)
            {
                if (bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4e && bytes[3] == 0x47)
                {
                    isValid = true;
                }
                else if (bytes[0] == 0xff && bytes[1] == 0xd8 && bytes[2] == 0xff)
                {
                    isValid = true;
                    // JPEG has no alpha channel, so the texture is created as RGB24 instead of
                    // ARGB32.
                    format = TextureFormat.RGB24;
                }
            }
            if (isValid)
            {
                // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded
                // image.
                result = new Texture2D(2, 2, format, false);
                result.LoadImage(bytes);
            }
            bytes = null;
            return result;
        }

        /// <summary>
        /// Runs the same signature test as loadTexture but reads only the first four bytes from
        /// disk rather than the whole file. False when the state is not 0, the file is shorter than
        /// four bytes, or reading throws.
        /// </summary>
        public bool is_cached_texture(string sourceKey, int version = -1)
        {
            bool result = false;
            try
            {
                if (this.cached_state(sourceKey, version, 0, 0) == 0)
                {
                    using (FileStream fileStream = File.OpenRead(this.CachedPath + "/" + Crypto.GetHashKeyByUniqueValue(sourceKey)))
                    {
                        if (fileStream != null)
                        {
                            byte[] header = new byte[]
                            {
                                0,
                                0,
                                0,
                                0
                            };
                            if (fileStream.Read(header, 0, 4) == 4)
                            {
                                if (header.Length >= 4 && header[0] == 0x89 && header[1] == 0x50 && header[2] == 0x4e && header[3] == 0x47)
                                {
                                    result = true;
                                }
                                else if (header.Length >= 4 && header[0] == 0xff && header[1] == 0xd8 && header[2] == 0xff)
                                {
                                    result = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return result;
        }
    }
}
