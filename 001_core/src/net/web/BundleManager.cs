using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

using core;
using core.system;


using URLClient;
using core.system.crypto;
using core.foundation;
using core.system.io;


namespace core.net.web
{
public class
	BundleManager
	: CDisposable
{
	/// <summary>
	/// Bundle information
	/// </summary>
	public class Info
	{
		/// <summary>
		/// The version
		/// </summary>
		public int version;
		/// <summary>
		/// The bundle
		/// </summary>
		public AssetBundle bundle;
		/// <summary>
		/// The bundle create request
		/// </summary>
		public AssetBundleCreateRequest bundle_create_request;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BundleManager+Info"/> class.
		/// </summary>
		/// <param name="version">Version.</param>
		public Info( int version )
		{
			this.version = version;
			bundle = null;
		}
	}


	/// <summary>
	/// The Dictionary bundle
	/// </summary>
	private Dictionary<string,Info> dicBundle;

	/// <summary>
	/// The cdnurl
	/// </summary>
	private string cdnurl;

	/// <summary>
	/// The library cache.
	/// </summary>
	private core.system.Cache libCache =
		new core.system.Cache( "/b", core.system.Cache.CACHE_TYPE.VERSION_CONTROL );

	/// <summary>
	/// The string token language.
	/// </summary>
	private string langPrefix;

	/// <summary>
	/// The use assets download.
	/// </summary>
	private bool useAssetDownload = true;

	/// <summary>
	/// The seed.
	/// </summary>
	private uint _seed;
	/// <summary>
	/// The bundle download list path.
	/// </summary>
	private string _bundle_downloading_list_path;
	/// <summary>
	/// The bundle download list.
	/// </summary>
	private Dictionary<string,long> _bundle_downloading;

	/// <summary>
	/// The current progress.
	/// </summary>
	private float currentProgress;
	/// <summary>
	/// The total progress.
	/// </summary>
	private float totalProgress;

	/// <summary>
	/// The download queue.
	/// </summary>
	private Queue<Element> downloadQueue = new Queue<Element> ();
	/// <summary>
	/// The downloading list.
	/// </summary>
	private List<Element> downloadingList = new List<Element> ();
	/// <summary>
	/// The maximum thread.
	/// </summary>
	private int maxThread = 4;
	/// <summary>
	/// The www list
	/// </summary>
	private HTTPClient[] wwwList;
	/// <summary>
	/// The maximum retry count.
	/// </summary>
	private int maxRetryCnt = 2;
	/// <summary>
	/// The download failed.
	/// </summary>
	private List<string> downloadFailed;

	/// <summary>
	/// The on bundle download progress.
	/// </summary>
	private bundleDownloadProgress
		OnBundleDownloadProgress;
	/// <summary>
	/// The on bundle download done.
	/// </summary>
	private bundleDownloadDone
		OnBundleDownloadDone;
	/// <summary>
	/// The on bundle download speed.
	/// </summary>
	private bundleDownloadSpeed
		OnBundleDownloadSpeed;
	/// <summary>
	/// The on bundle download failed.
	/// </summary>
	private bundleDownloadFailed
		OnBundleDownloadFailed;

	/// <summary>
	/// The _threads.(downloading)
	/// </summary>
	private Coroutine[] _threads;

	/// <summary>
	/// Initializes a new instance of the <see cref="BundleManager"/> class.
	/// </summary>
	/// <param name="cdnurl">Cdnurl.</param>
	/// <param name="langPrefix">Lang prefix.</param>
	/// <param name="useAssetDownload">If set to <c>true</c> use asset download.</param>
	/// <param name="seed">Seed.</param>
	public BundleManager(
		string	cdnurl,
		string	langPrefix = "eng_",
		bool	useAssetDownload = true,
		uint	seed = 0	)
	{
		this.useAssetDownload = useAssetDownload;
		
		this.cdnurl = cdnurl;
		this.langPrefix = langPrefix;
		this._seed = seed;

		dicBundle = new Dictionary<string, Info>();

		// This file lists the bundles whose downloads were interrupted, as key to version, so the
		// list survives restarts. A missing or unreadable file starts an empty list.
		_bundle_downloading_list_path = FileKit.libraryPath + "/b/ds";
		if(System.IO.File.Exists(_bundle_downloading_list_path))
		{
			_bundle_downloading =
				FileKit.load<Dictionary<string,long>>(
					_bundle_downloading_list_path );
		}
		if(_bundle_downloading == null)
		{
			_bundle_downloading = new Dictionary<string, long>();
		}

		// There is one coroutine slot per parallel download. A null slot means that slot is free
		// to be started.
		_threads = new Coroutine[ maxThread ];
	}

	/// <summary>
	/// Frees the managed objects.
	/// </summary>
	protected override void FreeManagedObjects ()
	{
		// All transfers and coroutines are stopped before the collections they use are released.
		DownloadCancel();

		
		if (wwwList != null) {
			wwwList = null;
		}
		if (downloadingList != null) {
			downloadingList.Clear ();
			downloadingList = null;
		}
		if (downloadQueue != null) {
			lock (downloadQueue) {
				while (downloadQueue.Count > 0) {
					downloadQueue.Dequeue ();
				}
				downloadQueue = null;
			}
		}

		if (dicBundle != null) {
			List<string> lstkeys = new List<string>( dicBundle.Keys );
			Info info;
			foreach(string key in lstkeys)
			{
				info = dicBundle[key];
				if(info != null)
				{
					if( info.bundle != null )
					{
						info.bundle.Unload(true);
						info.bundle = null;
					}
					info = null;
				}
			}
			dicBundle.Clear ();
			dicBundle = null;
		}
		if(libCache != null)
		{
			libCache.Dispose();
			libCache = null;
		}
	}
	/// <summary>
	/// Load the specified pathname.
	/// </summary>
	/// <param name="pathname">Pathname.</param>
	public GameObject Load( string pathname )
	{
		GameObject obj = null;

		string[] tokens = pathname.Split(new char[]{'/'});

		// A path starting with "Resources/" always loads from the built-in resources. Otherwise a
		// two-part path "bundle/asset" loads from a loaded bundle. Anything not found falls back
		// to Resources.Load with the full path.
		if( tokens.Length >= 2
		&&  tokens[0] == "Resources" )
		{
			obj = Resources.Load<GameObject>(
				pathname.Replace( "Resources/", string.Empty ) );
		}
		else if( tokens.Length == 2
		&&  dicBundle.ContainsKey(tokens[0])
		&&  dicBundle[tokens[0]].bundle != null )
		{
			obj = dicBundle[tokens[0]].bundle.LoadAsset<GameObject>(tokens[1]);
		}

		if(obj == null)
		{
			obj = Resources.Load<GameObject>( pathname );
		}

		if(obj == null)
		{
			return null;
		}

		// The caller receives a new instance, never the loaded asset itself.
		obj = UnityEngine.Object.Instantiate( obj );
		return obj;
	}

	/// <summary>
	/// Load the specified tokens, version and hash.
	/// </summary>
	/// <param name="tokens">Tokens.</param>
	/// <param name="version">Version.</param>
	/// <param name="hash">Hash.</param>
	public GameObject Load(string[] tokens, int version, uint hash)
	{
		// This overload tries to load the bundle synchronously when it is not loaded yet. That
		// succeeds only if the bundle is already cached on disk.
		GameObject		obj = null;

		if( tokens.Length == 2
		&&  dicBundle.ContainsKey(tokens[0])
		&&  dicBundle[tokens[0]].bundle != null )
		{
			obj = dicBundle[tokens[0]].bundle.LoadAsset<GameObject>(tokens[1]);
		}
		else
		{
			if( tokens.Length == 2
			&&	LoadBundle(tokens[0], version, hash))
			{
				obj = dicBundle[tokens[0]].bundle.LoadAsset<GameObject>(tokens[1]);
			}
		}

		if(obj == null)
		{
			return null;
		}

		obj = UnityEngine.Object.Instantiate( obj );
		return obj;
	}

	/// <summary>
	/// Loads the async.
	/// </summary>
	/// <param name="pathname">Pathname.</param>
	/// <param name="p">P.</param>
	/// <param name="onload">Onload.</param>
	public void LoadAsync(
		string						pathname,
		Transform					p,
		System.Action<GameObject,Transform>	onload	)
	{
		string[] tokens = pathname.Split(new char[]{'/'});

		if( tokens.Length >= 2
		&&  tokens[0] == "Resources" )
		{
			GameObject obj = Resources.Load<GameObject>(
				pathname.Replace( "Resources/", string.Empty ) );

			if(obj == null)
			{
				// A missing resource calls onload with null, as the bundle branches do.
				if(onload != null)
				{
					onload(null, p);
				}
				return;
			}

			obj = UnityEngine.Object.Instantiate( obj );

			if(onload != null)
			{
				onload( obj, p );
			}
			return;
		}
		else
		if( tokens.Length == 2
		&&  dicBundle.ContainsKey(tokens[0])
		&&  dicBundle[tokens[0]].bundle != null )
		{
			AssetBundleRequest
			req = dicBundle[tokens[0]].bundle.LoadAssetAsync<GameObject>(tokens[1]);

			(core.foundation.CSingleton<Core>.Instance)
			.StartCoroutine( load_async( req, pathname, p, onload ) );
		}
		else
		{
			if(onload != null)
			{
				onload(null, p);
			}
		}
	}
	/// <summary>
	/// Load Async logic
	/// </summary>
	/// <returns>The async.</returns>
	/// <param name="req">Req.</param>
	/// <param name="pathname">Pathname.</param>
	/// <param name="p">P.</param>
	/// <param name="onload">Onload.</param>
	private IEnumerator load_async(
		AssetBundleRequest			req,
		string						pathname,
		Transform					p,
		System.Action<GameObject,Transform>	onload	)
	{
		if(req != null)
		{
			yield return req;
		}
		else
		{
			if(onload != null)
			{
				onload(null, p);
			}
			yield break;
		}

		if(req.asset == null)
		{
			if(onload != null)
			{
				onload(null, p);
			}
			yield break;
		}

		GameObject obj = UnityEngine.Object.Instantiate( req.asset as GameObject );

		if(onload != null)
		{
			onload( obj, p );
		}
	}

	/// <summary>
	/// Unload Memory for the specified pathname.
	/// </summary>
	/// <param name="pathname">Pathname.</param>
	public void Unload(string assetBundleKey, bool force_unload = true)
	{
		if( dicBundle.ContainsKey(assetBundleKey) &&
			dicBundle[assetBundleKey].bundle != null	)
		{
			dicBundle[assetBundleKey].bundle.Unload(force_unload);
			dicBundle[assetBundleKey].bundle = null;
		}
	}

	/// <summary>
	/// Load the bundle asset for the specified assetBundleKey, version and hash.
	/// </summary>
	/// <param name="assetBundleKey">Asset bundle key.</param>
	/// <param name="version">Version.</param>
	/// <param name="hash">Hash.</param>
	public bool LoadBundle(string assetBundleKey, int version, uint hash)
	{
		if( useAssetDownload )
		{
			int cached_state =
				bundle_cached_state( assetBundleKey, version, hash );
			// Only cached bundles can be loaded here; this method never starts a download.
			if( cached_state == 0 )
			{
				if(isBundleLoaded(assetBundleKey))
				{
					return true;
				}

				if(	!dicBundle.ContainsKey(assetBundleKey) )
				{
					dicBundle.Add( assetBundleKey, new Info(version) );
				}

				dicBundle[assetBundleKey].bundle =
					libCache.loadAssetBundle( assetBundleKey, version );
				if(dicBundle[assetBundleKey].bundle == null)
				{
					return false;
				}

				return true;
			}

			return false;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Determines if is bundle loaded the specified assetBundleKey.
	/// </summary>
	/// <returns><c>true</c> if is bundle loaded the specified assetBundleKey; otherwise, <c>false</c>.</returns>
	/// <param name="assetBundleKey">Asset bundle key.</param>
	public bool isBundleLoaded(string assetBundleKey)
	{
		return Application.CanStreamedLevelBeLoaded( assetBundleKey ) ||
			( dicBundle.ContainsKey(assetBundleKey) &&
				dicBundle[assetBundleKey].bundle != null );
	}
	/// <summary>
	/// Bundle cached state for the specified assetBundleKey, version and hash.
	/// </summary>
	/// <returns>The state of the cached.</returns>
	/// <param name="assetBundleKey">Asset bundle key.</param>
	/// <param name="version">Version.</param>
	/// <param name="hash">Hash.</param>
	public int bundle_cached_state(
		string	assetBundleKey,
		int		version,
		uint	hash	)
	{
		// A bundle that Unity can already load as a streamed scene is treated as cached, whatever
		// is on disk.
		if( Application.CanStreamedLevelBeLoaded( assetBundleKey ) )
		{
			return 0; // cached
		}

		// State codes used across this class: 0 means cached. -1 means a partial download of this
		// same version is in progress. -2 means an older version must be replaced. Other values
		// come from the cache.
		int cached_state = libCache.cached_state( assetBundleKey, version, hash, _seed );
		if( _bundle_downloading.ContainsKey(assetBundleKey) )
		{
			// Once the cache reports the bundle complete (0) or stale (-2), the download record is
			// no longer needed, so it is dropped and the change is saved.
			if(cached_state == 0 || cached_state == -2)
			{
				_bundle_downloading.Remove( assetBundleKey );
				FileKit.save(
					_bundle_downloading_list_path,
					_bundle_downloading );
			}
			else
			if(_bundle_downloading[assetBundleKey] == version)
			{
				cached_state = -1; // downloading
			}
			else
			{
				_bundle_downloading.Remove( assetBundleKey );
				FileKit.save(
					_bundle_downloading_list_path,
					_bundle_downloading );

				cached_state = -2; // updating
			}
		}
		return cached_state;
	}


	/// <summary>
	/// Remove the specified pathname.
	/// </summary>
	/// <param name="pathname">Pathname.</param>
	public void remove(string assetBundleKey)
	{
		Unload( assetBundleKey );

		if( dicBundle.ContainsKey(assetBundleKey) )
		{
			dicBundle.Remove( assetBundleKey );
		}
		if( _bundle_downloading.ContainsKey(assetBundleKey) )
		{
			_bundle_downloading.Remove( assetBundleKey );
			FileKit.save( _bundle_downloading_list_path, _bundle_downloading );
		}
		libCache.remove( assetBundleKey );
	}

	/// <summary>
	/// Downloads the enq.
	/// </summary>
	/// <returns><c>true</c>, if enq was downloaded, <c>false</c> otherwise.</returns>
	/// <param name="element">Element.</param>
	public bool DownloadEnq(Element element)
	{
		// This returns false when the bundle is already loaded or is a streamed scene. Otherwise
		// it returns true even if the key was already queued or downloading, in which case it is
		// not added twice.
		if( dicBundle.ContainsKey(element.assetBundleKey) &&
			dicBundle[element.assetBundleKey].bundle != null	)
		{
			return false;
		}

		if( Application.CanStreamedLevelBeLoaded( element.assetBundleKey ) )
		{
			return false;
		}

		if (downloadQueue == null) {
			downloadQueue = new Queue< Element > ();
		}
		if (downloadingList == null) {
			downloadingList = new List<Element> ();
		}
		lock (downloadQueue) {
			if (downloadQueue.Where (x => x.assetBundleKey.CompareTo (element.assetBundleKey) == 0).Count () == 0 &&
				downloadingList.Where (x => x.assetBundleKey.CompareTo (element.assetBundleKey) == 0).Count () == 0) {
				downloadQueue.Enqueue (element);
			}
		}

		return true;
	}
	/// <summary>
	/// Downloads the start.
	/// </summary>
	/// <param name="onBundleDownloadProgress">On bundle download progress.</param>
	/// <param name="onBundleDownloadDone">On bundle download done.</param>
	/// <param name="onBundleDownloadFailed">On bundle download failed.</param>
	/// <param name="onBundleDownloadSpeed">On bundle download speed.</param>
	public void DownloadStart (
		bundleDownloadProgress	onBundleDownloadProgress,
		bundleDownloadDone		onBundleDownloadDone,
		bundleDownloadFailed	onBundleDownloadFailed,
		bundleDownloadSpeed		onBundleDownloadSpeed	= null)
	{
		currentProgress = 0;
		// Every queued and in-flight element restarts at zero progress and zero retries. In-flight
		// elements go back into the queue, so progress is counted from scratch for this pass.
		for (int i=0; i<downloadQueue.Count; i++)
		{
			downloadQueue.ElementAt (i).progress = 0;
			downloadQueue.ElementAt (i).trycnt = 0;
		}
		for (int i=0; i<downloadingList.Count; i++)
		{
			downloadingList.ElementAt (i).progress = 0;
			downloadingList.ElementAt (i).trycnt = 0;

			if (downloadQueue.Where (x => x.assetBundleKey.CompareTo (downloadingList.ElementAt (i).assetBundleKey) == 0).Count () == 0)
			{
				downloadQueue.Enqueue (downloadingList.ElementAt (i));
			}
		}
		downloadingList.Clear ();

		/// nothing
		if (downloadQueue.Count == 0)
		{
			onBundleDownloadProgress(1.0f);
			onBundleDownloadDone();
			return;
		}

		// Each bundle is worth 1.0 of the total, so the callbacks receive currentProgress /
		// totalProgress.
		totalProgress = downloadQueue.Count;

		OnBundleDownloadProgress = onBundleDownloadProgress;
		OnBundleDownloadDone = onBundleDownloadDone;
		OnBundleDownloadFailed = onBundleDownloadFailed;
		OnBundleDownloadSpeed = onBundleDownloadSpeed;

		// downloadingList was cleared just above, so this is min(queue count, maxThread). Slots
		// that are already running are left alone.
		int thread_count = ( downloadQueue.Count + downloadingList.Count ) < maxThread ? (downloadQueue.Count + downloadingList.Count) : maxThread;
		for (int i = 0; i < thread_count; i++) {
			if (_threads [i] == null) {
				_threads[i] = CSingleton< Core >.Instance.StartCoroutine( Download (i) );
			}
		}

		if (downloadFailed == null)
		{
			downloadFailed = new List<string>();
		}
	}

	/// <summary>
	/// Loads from cache or download.
	/// </summary>
	/// <param name="asset_bundle_keys">Asset bundle keys.</param>
	/// <param name="versions">Versions.</param>
	/// <param name="hashes">Hashes.</param>
	/// <param name="on_progress">On progress.</param>
	/// <param name="on_complete">On complete.</param>
	/// <param name="on_failed">On failed.</param>
	public ulong LoadFromCacheOrDownload(
		string[] asset_bundle_keys,
		int[] versions,
		uint[] hashes,
		bundleDownloadProgress on_progress,
		bundleDownloadDone on_complete,
		bundleDownloadFailed on_failed	)
	{
		// The id starts from the current timestamp and is bumped until it is unused, so concurrent
		// calls get distinct ids.
		ulong id = CSingleton< Core >.Instance.timestamp();
		for (;_threads_load_from_cache_or_download.ContainsKey(id); id++);

		Coroutine thread =
			CSingleton< Core >.Instance.StartCoroutine(
				load_from_cache_or_download(
					id,
					asset_bundle_keys,
					versions,
					hashes,
					on_progress,
					on_complete,
					on_failed) );
		lock (_lock_threads_load_from_cache_or_download) {
			_threads_load_from_cache_or_download.Add (id, thread);
		}

		return id;
	}

	/// <summary>
	/// Cancels the load from cache or download.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void CancelLoadFromCacheOrDownload(ulong id)
	{
		lock (_lock_threads_load_from_cache_or_download) {
			if (_threads_load_from_cache_or_download.ContainsKey(id)) {
				CSingleton< Core >.Instance.StopCoroutine(_threads_load_from_cache_or_download[id]);
				_threads_load_from_cache_or_download.Remove (id);
				// The stopped coroutine cannot release its download, so it is released here.
				if (_www_load_from_cache_or_download.ContainsKey(id)) {
					_www_load_from_cache_or_download [id].Dispose ();
					_www_load_from_cache_or_download.Remove (id);
				}
			}
		}
	}

	/// <summary>
	/// The _threads_load_from_cache_or_download.
	/// </summary>
	private Dictionary<ulong,Coroutine>	_threads_load_from_cache_or_download = new Dictionary<ulong, Coroutine> ();
	/// <summary>
	/// The bundle download each of those coroutines is running, by its id, so a cancel can release it.
	/// </summary>
	private Dictionary<ulong,HTTPClient>	_www_load_from_cache_or_download = new Dictionary<ulong, HTTPClient> ();
	private object _lock_threads_load_from_cache_or_download = new object ();

	/// <summary>
	/// Loads from cache or download routine.
	/// </summary>
	/// <returns>The from cache or download.</returns>
	/// <param name="asset_bundle_keys">Asset bundle keys.</param>
	/// <param name="versions">Versions.</param>
	/// <param name="hashes">Hashes.</param>
	/// <param name="on_progress">On progress.</param>
	/// <param name="on_complete">On complete.</param>
	/// <param name="on_failed">On failed.</param>
	private IEnumerator load_from_cache_or_download(
		ulong id,
		string[] asset_bundle_keys,
		int[] versions,
		uint[] hashes,
		bundleDownloadProgress on_progress,
		bundleDownloadDone on_complete,
		bundleDownloadFailed on_failed)
	{
		// For empty input, completion is reported only if the call was not cancelled in the
		// meantime.
		if ( asset_bundle_keys == null || asset_bundle_keys.Length == 0 )
		{
			yield return null; // lets LoadFromCacheOrDownload register the id first
			lock(_lock_threads_load_from_cache_or_download) {
				if (_threads_load_from_cache_or_download.ContainsKey (id)) {
					on_complete ();
					_threads_load_from_cache_or_download.Remove(id);
				}
			}
			yield break;
		}

		List<string> failed = new List<string>();

		float total_progress = 0.0f;
		// Each bundle gets an equal share of the bar. Downloading fills its first half and loading
		// from cache fills its second half. For example, with 4 keys the unit is 0.25, and a
		// download at 60% shows total + 0.075.
		float unit_progress = 1.0f / asset_bundle_keys.Length;
		float progress = 0.0f;
		int retry = 2;
		int cached_state = -1;

		for(int i=0; i<asset_bundle_keys.Length; i++)
		{
			yield return null;

			// Presence of the id in the dictionary is the cancellation flag. It is checked before
			// every callback and at the top of each iteration.
			lock (_lock_threads_load_from_cache_or_download) {
				if (_threads_load_from_cache_or_download.ContainsKey (id)) {
				} else {
					yield break;
				}
			}

			// check bundle loaded
			if(isBundleLoaded(asset_bundle_keys[i])) // loaded
			{
				total_progress += unit_progress;

				lock (_lock_threads_load_from_cache_or_download){
					if (_threads_load_from_cache_or_download.ContainsKey (id)) {
						on_progress(total_progress);
					}
				}

				progress = 0;
				retry = 2;
				continue;
			}

			cached_state = bundle_cached_state(
				asset_bundle_keys[i],
				versions[i],
				hashes[i]);
			if( cached_state == 0 ) // !download, cached
			{
				// load bundle file from cache
				AssetBundleCreateRequest req = null;
				// An async load already in flight for this key is reused, so two callers do not
				// open the same bundle twice.
				if (	dicBundle.ContainsKey(asset_bundle_keys[i]) &&
						dicBundle[asset_bundle_keys[i]].bundle_create_request != null )
				{
					req = dicBundle[asset_bundle_keys[i]].bundle_create_request;
				}
				if(req == null)
				{
					req = libCache.loadAssetBundleAsync(
						asset_bundle_keys[i],
						versions[i] );
				}
				
				if(req != null)
				{
					if (!dicBundle.ContainsKey(asset_bundle_keys[i]))
					{
						dicBundle.Add(asset_bundle_keys[i], new Info(versions[i]) );
					}
					dicBundle[asset_bundle_keys[i]].bundle_create_request = req;
					while(!(req.isDone))
					{
						try
						{ progress = (0.5f + req.progress * 0.5f) * unit_progress; }
						catch(System.Exception){}
						
						lock (_lock_threads_load_from_cache_or_download) {
							if (_threads_load_from_cache_or_download.ContainsKey (id)) {
								on_progress(total_progress + progress);
							}
						}

						yield return null;
					}

					if(req.assetBundle != null)
					{
						dicBundle[asset_bundle_keys[i]].bundle = req.assetBundle;
					}
					dicBundle[asset_bundle_keys[i]].bundle_create_request = null;

					if(isBundleLoaded(asset_bundle_keys[i])) // loaded
					{
						retry = 2;
						progress = 0;
						total_progress += unit_progress;

						lock (_lock_threads_load_from_cache_or_download) {
							if (_threads_load_from_cache_or_download.ContainsKey (id)) {
								on_progress(total_progress);
							}
						}

						continue;
					}
				}

				progress = 0;
				// If loading from cache fails, the cached file is dropped, so the same index is tried
				// again as a download, within its retries.
				libCache.remove( asset_bundle_keys[i] );
				i --; // retry
			}
			else if( retry > 0 ) // download
			{
				retry --;

				if( cached_state == -2 ) // updating
				{
					// remove old version's bundle from cache
					libCache.remove( asset_bundle_keys[i] );
				}
				HTTPRequest request = new HTTPRequest ();
				request.SetURL (
						cdnurl + langPrefix + asset_bundle_keys[i] + ".unity3d").Get();
						
				HTTPResponseDownloadHandler
				response_handler = new HTTPResponseDownloadHandler(null, true);
				response_handler.DestinationPath =
					libCache.get_path( asset_bundle_keys[i] );
				// A transfer resumes only when a partial file already exists in the cache.
				response_handler.AllowResume = libCache.get_size( asset_bundle_keys[i] ) > 0;
				response_handler.cachePolicy = CachePolicy.ReloadRevalidatingCacheData;
				HTTPClient www = new HTTPClient( request, response_handler );

				if(www == null)
				{
					i --; // retry
					continue;
				}
				lock (_lock_threads_load_from_cache_or_download) {
					_www_load_from_cache_or_download [id] = www;
				}

				if( !_bundle_downloading.ContainsKey(asset_bundle_keys[i]) )
				{
					_bundle_downloading.Add(
						asset_bundle_keys[i], versions[i] );
				}
				else if( _bundle_downloading[asset_bundle_keys[i]] != versions[i] )
				{
					_bundle_downloading[asset_bundle_keys[i]] = versions[i];
				}
				FileKit.save(
					_bundle_downloading_list_path,
					_bundle_downloading );

				while( !www.IsDone )
				{
					if( www.Response != null &&
						www.Response.IsProgressAvailable )
					{
						progress =
							www.Response.Progress * 0.5f * unit_progress;

						lock (_lock_threads_load_from_cache_or_download) {
							if (_threads_load_from_cache_or_download.ContainsKey (id)) {
								on_progress (total_progress + progress);
							} else {
								www.Dispose ();
								www = null;
								yield break;
							}
						}
					}

					yield return null;
				}

				progress = 0.5f * unit_progress; // maximum 50%

				lock(_lock_threads_load_from_cache_or_download) {
					if( _threads_load_from_cache_or_download.ContainsKey(id) ) {
						on_progress(total_progress + progress);
					}
				}

				// After a download, the index is always decremented. On the next pass the same key
				// goes through bundle_cached_state again, and either loads from cache or downloads
				// again while retries remain.
				if(	www.Error == null &&
					www.Response != null &&
					www.Response.Progress >= 1.0f	)
				{
					// 다운로드가 끝나고 인덱스의 해쉬 값과 다운로드 된 파일의 해쉬 값이 틀린 경우
					if( hashes[i] > 0 &&
						hashes[i] != Crypto.xxxHash(
								libCache.get_path(asset_bundle_keys[i]), -1, _seed))
					{
						libCache.remove(asset_bundle_keys[i]);
					}
					else
					{
						if( _bundle_downloading.ContainsKey(asset_bundle_keys[i]) )
						{
							_bundle_downloading.Remove( asset_bundle_keys[i] );
							FileKit.save(
								_bundle_downloading_list_path,
								_bundle_downloading );
						}

						// 지금 다운된 번들의 버전과 해쉬값을 적용
						libCache.update_hash(
							asset_bundle_keys[i],
							versions[i],
							hashes[i] );

						on_progress( total_progress + unit_progress * 0.5f );
					}
				}
				else
				{
					if( hashes[i] > 0 &&
						hashes[i] != Crypto.xxxHash(
								libCache.get_path(asset_bundle_keys[i]), -1, _seed))
					{
						libCache.remove(asset_bundle_keys[i]);
					}
				}

				progress = 0;
				www.Dispose();
				www = null;

				lock (_lock_threads_load_from_cache_or_download) {
					_www_load_from_cache_or_download.Remove (id);
					if (_threads_load_from_cache_or_download.ContainsKey (id)) {
						i --; // retry
					} else {
						break;
					}
				}
			}
			else
			{
				// Once the retries are used up, the key is recorded as failed and the loop moves
				// on to the next bundle.
				failed.Add( asset_bundle_keys[i] );
				retry = 2;

				lock (_lock_threads_load_from_cache_or_download) {
					if (_threads_load_from_cache_or_download.ContainsKey (id)) {
					} else {
						break;
					}
				}
			}
		}

		lock(_lock_threads_load_from_cache_or_download) {
			if (_threads_load_from_cache_or_download.ContainsKey (id)) {
				if (failed.Count > 0) {
					on_failed (failed.ToArray ());
				} else {
					on_complete ();
				}
				_threads_load_from_cache_or_download.Remove (id);
			}
		}
	}

	/// <summary>
	/// Download the specified bundle_name and version.
	/// </summary>
	/// <param name="bundle_name">Bundle_name.</param>
	/// <param name="version">Version.</param>
	public HTTPClient
	download(string bundle_name, int version = 0)
	{
		HTTPClient www = null;

		HTTPRequest request = new HTTPRequest ();
		request.SetURL (
				cdnurl + langPrefix + bundle_name + ".unity3d").Get();

		HTTPResponseDownloadHandler
		response_handler = new HTTPResponseDownloadHandler(null, true);
		response_handler.DestinationPath = libCache.get_path( bundle_name );
		response_handler.AllowResume = libCache.get_size( bundle_name ) > 0;
		response_handler.cachePolicy = CachePolicy.ReloadRevalidatingCacheData;

		www = new HTTPClient( request, response_handler );

		if( www != null &&
			version > 0	)
		{
			if( !_bundle_downloading.ContainsKey(bundle_name) )
			{
				_bundle_downloading.Add(
					bundle_name, version );
			}
			else
			{
				_bundle_downloading[bundle_name] = version;
			}

			FileKit.save( _bundle_downloading_list_path, _bundle_downloading );
		}

		return www;
	}
	/// <summary>
	/// Download_agains the specified bundle_name and version.
	/// </summary>
	/// <param name="bundle_name">Bundle_name.</param>
	/// <param name="version">Version.</param>
	public HTTPClient download_again(string bundle_name, int version = 0)
	{
		HTTPClient www = null;

		HTTPRequest request = new HTTPRequest ();
		request.SetURL (
				cdnurl + langPrefix + bundle_name + ".unity3d").Get();

		HTTPResponseDownloadHandler
		response_handler = new HTTPResponseDownloadHandler(null, true);
		response_handler.DestinationPath = libCache.get_path( bundle_name );

		// This variant always starts from scratch and ignores every cache, unlike download.
		response_handler.AllowResume = false;
		response_handler.cachePolicy = CachePolicy.ReloadIgnoringLocalAndRemoteCacheData;

		www = new HTTPClient( request, response_handler );

		if( www != null &&
				version > 0	)
		{
			if( !_bundle_downloading.ContainsKey(bundle_name) )
			{
				_bundle_downloading.Add(
						bundle_name, version );
			}
			else
			{
				_bundle_downloading[bundle_name] = version;
			}

			FileKit.save( _bundle_downloading_list_path, _bundle_downloading );
		}

		return www;
	}
	/// <summary>
	/// Gets the hash of the download.
	/// </summary>
	/// <returns>The download hash.</returns>
	/// <param name="bundle_name">Bundle_name.</param>
	public uint get_download_hash(string bundle_name)
	{
		return Crypto.xxxHash(libCache.get_path( bundle_name ), -1, _seed);
	}

	/// <summary>
	/// Raises the download event.
	/// </summary>
	/// <param name="bundle_name">Bundle_name.</param>
	/// <param name="version">Version.</param>
	/// <param name="hash">Hash.</param>
	public void download_done(string bundle_name, int version, uint hash)
	{
		if( _bundle_downloading.ContainsKey(bundle_name) )
		{
			_bundle_downloading.Remove( bundle_name );
			FileKit.save( _bundle_downloading_list_path, _bundle_downloading );
		}
		libCache.update_hash( bundle_name, version, hash );
	}

	/// <summary>
	/// Cancel the downloads.
	/// </summary>
	public void DownloadCancel()
	{
		for (int i = 0; i < maxThread; i++)
		{
			if (_threads [i] != null) {
				CSingleton< Core >.Instance.StopCoroutine( _threads [i] );
			}
			_threads [i] = null;
		}

		// cleanup www's
		if (wwwList == null) {
			wwwList = new HTTPClient[ maxThread ];
		}

		lock (wwwList)
		{
			if(wwwList != null) {
				for (int i = wwwList.Length - 1; i >= 0; i--) {
					if (wwwList [i] != null) {
						wwwList [i].Dispose ();
						wwwList [i] = null;
					}
				}
			}
		}

		// In-flight elements are dropped only when the queue is also non-empty. An element still
		// in flight while the queue is empty stays in downloadingList.
		if (downloadingList != null && downloadQueue.Count > 0) {
			downloadingList.Clear ();
		}

		if (downloadQueue != null && downloadQueue.Count > 0) {
			downloadQueue.Clear ();
		}
	}

	/// <summary>
	/// Pause the downloads.
	/// </summary>
	public void PauseDownload()
	{
		if (wwwList == null) {
			wwwList = new HTTPClient[ maxThread ];
		}

		lock (wwwList)
		{
			// cleanup www's
			for (int i = wwwList.Length - 1; i >= 0; i--) {
				if (wwwList [i] != null) {
					wwwList [i].Dispose ();
					wwwList [i] = null;
				}
			}
		}

		// stop coroutines
		for (int i = 0; i < maxThread; i++)
		{
			if (_threads [i] != null) {
				CSingleton< Core >.Instance.StopCoroutine( _threads [i] );
			}
			_threads [i] = null;
		}

		if (	downloadingList == null
			||	downloadQueue == null	)
		{
			return;
		}

		// rollback downloadingList into the downloadQueue
		for (int i = downloadingList.Count () - 1; i >= 0; i--) {
			if (downloadingList[i] != null) {
				downloadQueue.Enqueue (downloadingList [i]);
			}
		}

		downloadingList.Clear();
	}
	public void ResumeDownload ()
	{
		if (downloadingList == null || downloadQueue == null)
		{
			return;
		}

		// Start
		int thread_count = ( downloadQueue.Count + downloadingList.Count ) < maxThread ? (downloadQueue.Count + downloadingList.Count) : maxThread;
		if (thread_count > 0) {
			for (int i = 0; i < thread_count; i++) {
				if (_threads [i] == null) {
					_threads [i] = CSingleton< Core >.Instance.StartCoroutine (Download (i));
				}
			}
		}
	}

	/// <summary>
	/// Element for downloading.
	/// </summary>
	public class Element
	{
		public string   assetBundleKey;
		public float	progress;
		public int		trycnt;
		public int		version;
		public uint		hash;

		/// <summary>
		/// Initializes a new instance of the <see cref="BundleManager+Element"/> class.
		/// </summary>
		/// <param name="assetBundleKey">Asset bundle key.</param>
		/// <param name="version">Version.</param>
		/// <param name="hash">Hash.</param>
		public Element(
			string	assetBundleKey,
			int		version,
			uint	hash = 0	)
		{
			this.assetBundleKey = assetBundleKey;
			this.version = version;
			this.hash = hash;
			this.progress = 0;
			this.trycnt = 0;
		}
	}

	public delegate void bundleDownloadProgress(float progress);
	public delegate void bundleDownloadDone();
	public delegate void bundleDownloadFailed(string[] failedAssetBundleKeys);
	public delegate void bundleDownloadSpeed(
		float speed,
		float duration,
		ulong size,
		string bundle_name);

	/// <summary>
	/// Start download logic
	/// </summary>
	/// <returns>The start.</returns>
	private IEnumerator Download(int thread_no)
	{
		while (true) {
			Element element = null;
			lock (downloadQueue) {
				if (downloadQueue.Count > 0) {
					element = downloadQueue.Dequeue ();
				}
			}
			if (element == null) {
				break;
			}

			downloadingList.Add (element);

			float t;
			float duration = 0.0f;

			ulong download_time = 0;

			int cached_state = bundle_cached_state(
				element.assetBundleKey,
				element.version,
				element.hash);
			if( cached_state == 0 ) // cached
			{
				downloadingList.Remove (element);
				// A cached bundle adds what is left of its whole unit, as a finished download does.
				currentProgress += 1.0f - element.progress;
				if(OnBundleDownloadProgress != null)
				{
					OnBundleDownloadProgress( currentProgress / totalProgress );
				}
				yield return null;
				continue;
			}

			// This check runs only when the element is dequeued again. The failed bundle is
			// recorded and its partial progress is taken back out of the total.
			if (element.trycnt == maxRetryCnt)
			{
				downloadingList.Remove (element);
				downloadFailed.Add( element.assetBundleKey );
				currentProgress -= element.progress;
				element.progress = 0.0f;
				yield return null;
				continue;
			}

			if( cached_state == -2 ) // updating
			{
				libCache.remove(element.assetBundleKey);
			}

			ulong start_time = CSingleton< Core >.Instance.timestamp();

			HTTPRequest request = new HTTPRequest ();
			request.SetURL (
					cdnurl + langPrefix + element.assetBundleKey + ".unity3d").Get();
					
			HTTPResponseDownloadHandler
			response_handler = new HTTPResponseDownloadHandler(null, true);
			response_handler.DestinationPath = libCache.get_path( element.assetBundleKey );
			response_handler.AllowResume = libCache.get_size( element.assetBundleKey ) > 0;
			response_handler.cachePolicy = CachePolicy.ReloadRevalidatingCacheData;
			if (wwwList == null) {
				wwwList = new HTTPClient[ maxThread ];
			}
			lock (wwwList) {
				// Each coroutine owns the slot matching its thread_no. Pause and cancel dispose
				// these slots from outside the coroutine.
				wwwList [thread_no] = new HTTPClient (request, response_handler);
				if (wwwList [thread_no] == null) {
					currentProgress -= element.progress;
					element.progress = 0.0f;
					downloadingList.Remove (element);
					lock (downloadQueue) {
						downloadQueue.Enqueue (element);
					}
					yield return null;
					continue;
				}
			}

			// The key and version are written to disk before the transfer starts. After a restart,
			// bundle_cached_state can then see the partial file as still downloading.
			if( element.version > 0 )
			{
				if( !_bundle_downloading.ContainsKey(element.assetBundleKey) )
				{
					_bundle_downloading.Add(
						element.assetBundleKey, element.version );
				}
				else
				{
					_bundle_downloading[element.assetBundleKey] = element.version;
				}
				FileKit.save(
					_bundle_downloading_list_path,
					_bundle_downloading );
			}

			// Wait for finish request
			yield return null;

			bool is_done = false;
			// Each frame samples this thread's client under the lock. While no response exists and
			// no error is set, the loop keeps waiting. Once the client reports done, the loop ends
			// after that frame.
			while (true != is_done) {
				lock (wwwList) {
					is_done = wwwList [thread_no].IsDone;
					if (wwwList [thread_no].Response != null) {
						if (wwwList [thread_no].Response.IsProgressAvailable == false) {
							// A response that is not reporting progress (no content length) waits
							// for the next frame without touching the bar.
							yield return null;
							continue;
						}
						duration = wwwList [thread_no].Response.Progress;
						// The element's share of the bar is mapped onto 0.1 to 0.9 of one unit.
						// Only the change is added to currentProgress, so the total never counts a
						// bundle twice. For example, download progress 0.5 gives 0.5 * 0.8 + 0.1 =
						// 0.5; if element.progress was 0.3, then 0.2 is added.
						t = duration * 0.8f + 0.1f - element.progress;
						currentProgress += t;
						element.progress = duration * 0.8f + 0.1f; // 최대 90%
						if (OnBundleDownloadProgress != null) {
							OnBundleDownloadProgress (currentProgress / totalProgress);
						}
					} else {
						if (wwwList [thread_no].Error != null) {
							break;
						}
					}
				}

				yield return null;
			}

			// Whatever the outcome, the element is brought to 0.9 here. A failure later subtracts
			// element.progress, so the total drops back by the whole amount this element had
			// added.
			t = 0.8f + 0.1f - element.progress;
			currentProgress += t;
			element.progress = 0.8f + 0.1f; // 최대 90%
			if(OnBundleDownloadProgress != null)
			{
				OnBundleDownloadProgress( currentProgress / totalProgress );
			}

			bool is_success = false;
			bool is_loaded = false;
			uint file_hash = 0;
			lock (wwwList) {
				// Download progress
				if (wwwList [thread_no].Error == null &&
					wwwList [thread_no].Response != null &&
					wwwList [thread_no].Response.Progress >= 1.0f) {
					download_time = CSingleton< Core >.Instance.timestamp ();
					duration = 1.0f;
					if (download_time > start_time) {
						duration = (float)(download_time - start_time);
					}
					// Speed is in KB per timestamp unit. duration defaults to 1 so that an equal
					// or earlier end time cannot divide by zero. For example, 2048 bytes over a
					// duration of 2 gives 1.0.
					var speed = ((float)wwwList [thread_no].Response.ReceivedContentLength / 1024.0f) / duration;

					// hash not matched
					if ( element.hash != 0 && 
						element.hash != (file_hash = Crypto.xxxHash (libCache.get_path (element.assetBundleKey), -1, _seed))) {
					} else {
						is_success = true;
						if (OnBundleDownloadSpeed != null) {
							OnBundleDownloadSpeed (
								speed,
								duration,
								wwwList [thread_no].Response.ReceivedContentLength,
								element.assetBundleKey);
						}
					}
				}
				else if( element.hash > 0 &&
					element.hash == (file_hash = Crypto.xxxHash(libCache.get_path(element.assetBundleKey), -1, _seed)))
				{
					is_success = true;
				}
			}

			if (is_success) {
				// The hash recorded is file_hash, not element.hash. When element.hash is 0 the
				// hash is never computed, so 0 is stored.
				libCache.update_hash (
					element.assetBundleKey,
					element.version,
					file_hash);

				if( element.version > 0 )
				{
					if( _bundle_downloading.ContainsKey(element.assetBundleKey) )
					{
						_bundle_downloading.Remove( element.assetBundleKey );
						FileKit.save(
							_bundle_downloading_list_path,
							_bundle_downloading );
					}
				}

				t = 1.0f - element.progress;
				currentProgress += t;
				element.progress = 1.0f;
				
				if( OnBundleDownloadProgress != null )
				{
					OnBundleDownloadProgress( currentProgress / totalProgress );
				}

				if (!dicBundle.ContainsKey (element.assetBundleKey)) {
					dicBundle.Add (element.assetBundleKey, new Info (element.version));
				}

				is_loaded = true;
			}

			if( ! is_loaded )
			{
				if (element.hash != 0 && element.hash != file_hash) {
					libCache.remove(element.assetBundleKey);
				}

				currentProgress -= element.progress;
				element.progress = 0.0f;

				lock (wwwList) {
					// Error code 7 does not use up a retry. Every other failure, and a failure
					// with no error at all, increments trycnt, so an element is dropped once
					// trycnt reaches maxRetryCnt (2).
					if (wwwList [thread_no].Error == null ||
					    wwwList [thread_no].Error.Code != 7) {
						element.trycnt++;
					}
					wwwList [thread_no].Dispose ();
					wwwList [thread_no] = null;
				}

				downloadingList.Remove (element);
				// A failed element goes to the back of the queue, so other bundles are tried
				// before it is retried.
				lock (downloadQueue) {
					downloadQueue.Enqueue (element);
				}
				yield return null;
				continue;
			}

			downloadingList.Remove(element);
			if(element.progress < 1.0f)
			{
				currentProgress += 1.0f - element.progress;
				if(OnBundleDownloadProgress != null)
				{
					OnBundleDownloadProgress( currentProgress / totalProgress );
				}
			}

			lock (wwwList) {
				wwwList [thread_no].Dispose ();
				wwwList [thread_no] = null;
			}

			yield return null;
		}

		// The last coroutine to finish is the one that reports. Done or failed fires once, and the
		// callback is then cleared so that a later pass cannot report it again.
		_threads [thread_no] = null;

		int active_threads = 0;
		for (int i = 0; i < maxThread; i++) {
			if (_threads [i] != null) {
				active_threads++;
			}
		}
		if (active_threads == 0) {
			currentProgress = 0;
			totalProgress = 0;

			if (downloadFailed.Count > 0) {
				if (OnBundleDownloadFailed != null) {
					OnBundleDownloadFailed (downloadFailed.ToArray ());
					OnBundleDownloadFailed = null;

					downloadFailed.RemoveRange (0, downloadFailed.Count);
					downloadFailed.Clear ();
				}
			} else {
				if (OnBundleDownloadDone != null) {
					OnBundleDownloadDone ();
					OnBundleDownloadDone = null;
				}
			}

			if ( OnBundleDownloadSpeed != null ) {
				OnBundleDownloadSpeed = null;
			}
		}
	}
}
}
