/*
 * Downloads text, images, raw bytes and asset bundles over UnityWebRequest, with disk or
 * player-prefs caching keyed per request. Callers fill a pooled Element and hand it to Enq, which
 * queues it and keeps up to four Run coroutines going on the Core singleton. Each Run takes the
 * next element whose caching key is not already being fetched. It tries the cache first, otherwise
 * calls Download, stores the result by type and invokes the callback. Queued elements sharing that
 * key are answered from the same result instead of downloading again. Every finished element goes
 * back to the static pool, which disposes its Response and gives it a fresh one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using core;
using core.net.web;
using core.system;
using core.foundation;

namespace core.net.web
{
	/// <summary>Downloader. リソースダウンロードクラス </summary>
	public class Downloader:CDisposable
	{
		/// <summary>
		/// Result holder handed to callbacks; a pooled Element gets a fresh one when it is returned.
		/// </summary>
		public class Response : CDisposable
		{
			public TYPE m_type;
			public string m_caching_key=string.Empty;
			public string m_resString=string.Empty;
			public Texture2D m_resTexture;
			public byte[] m_resBytes;
			public AssetBundle m_resBundle;
			/// <summary>
			/// Starts as a failure; only SimpleDownload, LoadFromCache or copying another element's
			/// result sets SUCCESS.
			/// </summary>
			public Core.ERROR m_result=Core.ERROR.GENERAL_FAIL;
			public Response():base(){}
			protected override void FreeManagedObjects ()
			{
				m_type=TYPE.STRING;
				m_resString=string.Empty;
				m_caching_key=string.Empty;
				m_resTexture=null;
				m_resBytes=null;
				m_resBundle=null;
				m_result=Core.ERROR.GENERAL_FAIL;
			}
		}
		// element
		public class Element
		{
			/// <summary>
			/// Base address; the request URL is this followed by m_uriParams.
			/// </summary>
			public string m_url=null;
			public string m_uriParams=null;
			public Callback m_callback=null;
			/// <summary>
			/// Seconds before SimpleDownload gives up with TIME_OUT; zero or less turns the limit
			/// off.
			/// </summary>
			public int m_timeout=20;
			/// <summary>
			/// Null or empty means no cache read or write and no merging of concurrent requests for
			/// the same key.
			/// </summary>
			public string m_cachingKey=null;
			public TYPE m_type=TYPE.STRING;
			/// <summary>
			/// Passed to the versioned library cache for STRING, BINARY and ASSET_BUNDLE, and to
			/// the player-prefs cache read.
			/// </summary>
			public int m_version=0;
			/// <summary>
			/// Holds an absolute Core timestamp once set through SetExpiresInSeconds, not a
			/// duration; zero means no expiry.
			/// </summary>
			public long m_expiresInSeconds=0;
			/// <summary>
			/// When true the cache is not read first; it is read only if the download fails.
			/// </summary>
			public bool m_isDownloadFirst=false;
			public Response m_response=null;
			/// <summary>
			/// The pool and its counters are static, so every Downloader shares them.
			/// </summary>
			private static Queue<Element> _pool=null;
			private static int _created=0;
			private static int _max=0;
			
			public Element()
			{
				m_response=new Response();
			}
			public static Element Create()
			{
				// Creation is not capped here; _created counts every Element made since the last
				// Clear, and Return compares it with the limit of 128.
				if(_pool==null){
					_pool=new Queue<Element>();
					_max=128;
				}
				var ret = (Element)null;
				if(_pool.Count==0){
					ret=new Element();
					++_created;
				}else{
					ret = _pool.Dequeue();					
				}
				return ret;
			}
			
			public static void Return(Element element)
			{
				// Puts every setting back to its default and disposes the old Response, so a
				// pooled Element carries nothing from its last request.
				element
				.SetURL(null)
				.ResetURiParam()
				.SetCallback(null)
				.CachingKey(null)
				.SetTimeout(20)
				.SetType(TYPE.STRING)
				.SetVersion(0)
				.SetExpiresInSeconds(0)
				.SetDownloadFirst(false)
				.ResetResponse()
				;
				// Above the cap the Element is dropped instead of pooled and the live count
				// shrinks by one. Once a Downloader's dispose has cleared the shared pool, an
				// Element handed out before it is dropped too.
				if(_created>_max){
					// dispose
					element.m_response=null;
					element=null;
					--_created;
				}else if(_pool!=null){
					_pool.Enqueue(element);
				}
			}
			public static void Clear()
			{
				// Only pooled Elements are disposed; ones still queued or in flight keep their
				// Responses.
				if(_pool==null)return;
				Element e=null;
				while(_pool.Count>0){
					e=_pool.Dequeue();
					e.m_response.Dispose();
					e.m_response=null;
					e=null;
				}
				_pool.Clear();
				_pool=null;
				_created=0;
			}

			public Element SetURL(string aUrl){ 
				m_url=aUrl; 
				return this; 
			}
			public Element CachingKey(string cachingKey){ 
				m_cachingKey=cachingKey; 
				return this; 
			}
			public Element AddURiParam(object uriParam)
			{
				// Each call appends a slash and the value's text: starting from null, adding 5 and
				// then "abc" gives "/5/abc".
				m_uriParams = m_uriParams+"/"+uriParam.ToString();
				return this;
			}
			private Element ResetURiParam(){
				m_uriParams = null;
				return this;
			}
			public Element SetCallback(Callback callback){ 
				m_callback=callback; 
				return this; 
			}

			public Element SetTimeout(int timeout){ 
				m_timeout=timeout; 
				return this; 
			}
			public Element SetType(TYPE type){ 
				m_type=type; 
				return this; 
			}
			
			public Element SetVersion(int version){ 
				m_version=version; 
				return this; 
			}

			public Element SetExpiresInSeconds(long expiresInSeconds)
			{
				if(expiresInSeconds>0)
				{
					// Example: with timestamp() at 1000, an argument of 60 stores 1060. Because
					// the clock is read here, the expiry counts from this call and not from when
					// the download finishes.
					m_expiresInSeconds = (long)CSingleton<Core>.Instance.timestamp()+expiresInSeconds;
				}else{
					m_expiresInSeconds=0;
				}
				return this;
			}
			
			public Element SetDownloadFirst(bool isDownloadFirst){ 
				m_isDownloadFirst=isDownloadFirst; 
				return this; 
			}

			public Element ResetResponse(){ 
				// A Response handed to a callback is disposed and replaced here once its Element
				// is returned, so callers should take what they need during the callback.
				if(m_response!=null){
					m_response.Dispose();
				}
				m_response=new Response();
				return this; 
			}
		}
		public enum TYPE
		{
			/// <summary>
			/// 通常string
			/// </summary>
			STRING,
			/// <summary>
			/// StringWithPrefsをキャッシュに利用
			/// </summary>
			STRING_WITH_PREFS,
			/// <summary>
			/// texture2d 毎回ダウンロードする
			/// </summary>
			TEXTURE,
			/// <summary>
			/// texture2d キャッシュする 
			/// </summary>
			TEXTURE_CACHE,
			/// <summary>
			/// texture2d 円形に切り抜く
			/// </summary>
			TEXTURE_CIRCLE_CROPPED,
			/// <summary>
			/// byte[]
			/// </summary>
			BINARY,
			/// <summary>
			/// AsseetBundle
			/// </summary>
			ASSET_BUNDLE
		}		

		/// <summary>
		/// result always equals response.m_result at the time of the call.
		/// </summary>
		public delegate void Callback(Core.ERROR result,Response response);
		/// <summary>
		/// Waiting elements; also the lock object guarding both lists.
		/// </summary>
		private List<Element> m_queue = new List<Element>();
		private int threadCnt=0;
		/// <summary>
		/// Cap on concurrent Run coroutines; Enq starts a new one only while threadCnt is below it.
		/// </summary>
		private int maxThread = 4;
		/// <summary>
		/// Elements a Run has taken and not yet finished; their caching keys hold back queued
		/// elements with the same key.
		/// </summary>
		private List<Element> m_downloading_queue = new List<Element>();
		
		/// <summary>
		/// Backs STRING_WITH_PREFS.
		/// </summary>
		private Cache prefCache=new Cache(null,Cache.CACHE_TYPE.PLAYER_PREFS);
		/// <summary>
		/// Versioned store for STRING, BINARY and ASSET_BUNDLE.
		/// </summary>
		private Cache libCache=new Cache("/swc",Cache.CACHE_TYPE.VERSION_CONTROL);
		/// <summary>
		/// Expiring store for all texture types, looked up with version -1.
		/// </summary>
		private Cache texCache=new Cache("/tex",Cache.CACHE_TYPE.EXPIRABLE);
		
		public Downloader():base(){
		}
		protected override void FreeManagedObjects ()
		{
			// Elements in the downloading list are not disposed here, and Element.Clear empties
			// the static pool that every other Downloader also uses.
			if(m_queue!=null){
				foreach(var o in m_queue){
					if(o==null)continue;
					if(o.m_response!=null){
						o.m_response.Dispose();
						o.m_response=null;
					}
				}
				m_queue.Clear();
			}
			Element.Clear();
			prefCache.Dispose();
			libCache.Dispose();
			texCache.Dispose();
		}
		/// <summary></summary>
		public void Enq(Element element)
		{
			lock (m_queue) {
				m_queue.Add (element);
			}
			// A Run keeps draining the queue until nothing is selectable, so below the cap each
			// Enq adds a coroutine; at the cap the element waits for a running Run.
			if (threadCnt < maxThread) {
				++threadCnt;
				CSingleton<Core>.Instance.StartCoroutine (Run ());
			}
		}
		/// <summary>Runsequence</summary>
		IEnumerator Run()
		{
			Element element=null;
			while (true) {
				lock (m_queue) {
					element = null;
					// キューからダウンロードするエレメントを選択, 
					// すでにダウンロード中のも取得,設定しない
					int i=0;
					IEnumerable<Element> query = null;
					// Picks the first element that has no caching key, or arrives while nothing is
					// downloading, or whose key no in-flight element shares. Example: with key "a"
					// in flight and the queue holding [a, b], index 1 is taken and "a" waits.
					for(i=0;i<m_queue.Count();++i){
						element=m_queue[i];
						if(!string.IsNullOrEmpty(element.m_cachingKey)
						&& m_downloading_queue.Count()>0){// ダウンロード中のキューの数を確認
							query = 
								m_downloading_queue
								.Where(x=>	element.m_cachingKey.CompareTo(x.m_cachingKey)==0);
							if(query!=null&&query.Count()==0)	// すでに同一キャッシュキー存在しない場合
							{
								break;	
							}
						}else{
							// 同一キャッシュキー存在しない場合
							break;
						}
					}
					// 同一キャッシュキーのエレメントが見つからない場合ループを抜ける
					if(i==m_queue.Count()){
						// Reached when the queue is empty or every queued element shares a key
						// with an in-flight one; the coroutine ends and frees its threadCnt slot.
						// Held-back elements are answered when the matching in-flight element
						// finishes.
						break;
					}
					m_downloading_queue.Add(element);
					m_queue.RemoveAt(i);
				}
				/// キャッシュキーが登録されている場合 ダウンロードする前にストレージから読み込みを試みる
				bool loadedFromStorage = false;
				// LoadFromCache writes straight into the element's Response, so a miss leaves
				// GENERAL_FAIL there before Download overwrites it.
				if (!string.IsNullOrEmpty (element.m_cachingKey) // キーが登録されている
				    && !element.m_isDownloadFirst
				    && LoadFromCache (element).m_result == Core.ERROR.SUCCESS) { // キャッシュ読み込み成功
					loadedFromStorage = true;
				}
				/// キャッシュに存在しない場合はダウンロードを開始，セーブする
				if (loadedFromStorage == false) {
					// Download fills element.m_response; Run resumes when the request completes or
					// times out.
					yield return CSingleton<Core>.Instance.StartCoroutine (Download(element));
					/// ダウンロード失敗、ローカルリードライトの失敗を確認
					if (!string.IsNullOrEmpty (element.m_cachingKey)) {// キーが登録されている
						if(element.m_response.m_result!=Core.ERROR.SUCCESS){
							// A download-first element falls back to the cache after a failed
							// download, and the cache outcome replaces the failure result.
							if(element.m_isDownloadFirst){
								// 再読み込み
								LoadFromCache(element);
							}
						}
						//ダウンロードに成功している場合
						else if(element.m_type==TYPE.TEXTURE){
							// Stored as PNG in the expiring cache; a success with no texture is
							// turned into a failure.
							if(element.m_response.m_resTexture!=null){
								texCache.cache(element.m_cachingKey,element.m_response.m_resTexture.EncodeToPNG(),element.m_expiresInSeconds);
							}else{
								element.m_response.m_result=Core.ERROR.GENERAL_FAIL;
							}
						}else if(element.m_type==TYPE.TEXTURE_CACHE){
						}else if(element.m_type==TYPE.TEXTURE_CIRCLE_CROPPED){
							if(element.m_response.m_resTexture!=null){
								// The cropped copy replaces the response texture and is what gets
								// cached.
								element.m_response.m_resTexture=CropCircle(element.m_response.m_resTexture);
								texCache.cache(element.m_cachingKey,element.m_response.m_resTexture.EncodeToPNG(),element.m_expiresInSeconds);
							}else{
								element.m_response.m_result=Core.ERROR.GENERAL_FAIL;
							}
						}else if(element.m_type==TYPE.BINARY // or ASSET_BUNDLE
							||	element.m_type==TYPE.ASSET_BUNDLE){
							// Raw bytes are cached with the element's version; for a bundle the
							// bytes are then dropped and the bundle is loaded back from that cache
							// entry.
							libCache.cache(element.m_cachingKey,element.m_response.m_resBytes,element.m_version);
							if(element.m_type==TYPE.ASSET_BUNDLE)
							{
								element.m_response.m_resBytes=null;
								element.m_response.m_resBundle=libCache.loadAssetBundle(element.m_cachingKey,element.m_version);
							}
						}else if(element.m_type==TYPE.STRING){
							libCache.cacheText(element.m_cachingKey,element.m_response.m_resString,element.m_version);
						}else{ // STRING_WITH_PREFS
							prefCache.cacheText(element.m_cachingKey,element.m_response.m_resString);
						}
					}
				}
				// Set on every path, failures included, so callbacks can tell which key a result
				// belongs to.
				element.m_response.m_caching_key=element.m_cachingKey;
				
				if (element.m_callback != null) { // コールバック処理がある場合
					if (element.m_response.m_result == Core.ERROR.SUCCESS) {
						element.m_callback (Core.ERROR.SUCCESS, element.m_response);
					} else {
						element.m_callback (element.m_response.m_result, element.m_response);
					}
				}
				lock (m_queue) {
					// Removing it first lets later Runs select queued elements with this key
					// again.
					m_downloading_queue.Remove (element);
					/// 同一キャッシュキーのエレメントに正常系を通知
					if (!string.IsNullOrEmpty (element.m_cachingKey)) {
						// Each queued element with the same key is answered from this result
						// instead of downloading. It takes the finished element's type and result
						// and shares its payload; the texture branch checks the duplicate's own
						// type, the others the finished element's type. Its callback then runs and
						// it goes back to the pool.
						var query = m_queue.Where(x=>	element.m_cachingKey.CompareTo(x.m_cachingKey)==0);
						if(query!=null&&query.Count()>0){
							// ToList snapshots the matches so m_queue.Remove inside the loop does
							// not disturb the enumeration.
							foreach(var dupp in query.ToList()){
								dupp.m_response.m_type=element.m_type;
								dupp.m_response.m_result=element.m_response.m_result;
								if(dupp.m_type==TYPE.TEXTURE || dupp.m_type==TYPE.TEXTURE_CIRCLE_CROPPED){
									dupp.m_response.m_resTexture=element.m_response.m_resTexture;
								}else if(element.m_type==TYPE.TEXTURE_CACHE){
									
								}else if(element.m_type==TYPE.BINARY){
									dupp.m_response.m_resBytes=element.m_response.m_resBytes;
								}else if(element.m_type==TYPE.ASSET_BUNDLE){
									dupp.m_response.m_resBundle=element.m_response.m_resBundle;
								}else if(element.m_type==TYPE.STRING){
									dupp.m_response.m_resString=element.m_response.m_resString;
								}else{ // STRING_WITH_PREFS
									dupp.m_response.m_resString=element.m_response.m_resString;
								}
								
								/// 重複キャッシュキーの登録されたもののコールバック実行
								if(dupp.m_callback!=null){
									if(dupp.m_response.m_result==Core.ERROR.SUCCESS){
										dupp.m_callback(Core.ERROR.SUCCESS,dupp.m_response);
									}else{
										dupp.m_callback(dupp.m_response.m_result,dupp.m_response);
									}
								}
								m_queue.Remove(dupp);
								Element.Return(dupp);
							}
						}
					}
				}
				// リターン
				Element.Return(element);
				// One frame passes between finished elements.
				yield return null;
			}
			// Reached only after the selection loop breaks out.
			if (threadCnt > 0) {
				--threadCnt;
			}
		}

		/// <summary>
		/// Returns a new ARGB32 texture with pixels outside a centred circle cleared, plus the
		/// bottom 8% of rows. The source texture, which no caller keeps, is destroyed.
		/// </summary>
		private Texture2D CropCircle(Texture2D sourceTex){
			if(sourceTex==null)return null;
			Texture2D texture2d=null;
		    int i=0;
			Color[] colors = sourceTex.GetPixels (0, 0, sourceTex.width, sourceTex.height);
		    int len = sourceTex.width * sourceTex.height;
		    texture2d = new Texture2D(sourceTex.width, sourceTex.height, TextureFormat.ARGB32, false);
		    // The radius comes from the width alone. For a 100×100 source: r = 48² = 2304, centre
		    // (50,50), c = 8; pixel (50,5) is cleared as a bottom row, (99,50) is cleared since
		    // 49² = 2401 > 2304, and (50,50) keeps its colour.
		    int r = (sourceTex.width / 2 - 2) * (sourceTex.width / 2 - 2);
		    int a = sourceTex.width / 2;
		    int b = sourceTex.height / 2;
		    int c = (int)((float)sourceTex.height * 0.08f);
		    for (i = 0; i < len; ++i) {
		      // i walks the GetPixels array row by row from the bottom; integer division already
		      // floors y.
		      var y = Mathf.FloorToInt(i / sourceTex.width);
		      var x = Mathf.FloorToInt(i - y * sourceTex.width);
		      if (y < c) {
		        texture2d.SetPixel(x, y, Color.clear);
		        continue;
		      }
		      if (r < (x - a) * (x - a) + (y - b) * (y - b)) {
		        texture2d.SetPixel(x, y, Color.clear);
		        continue;
		      }
		      texture2d.SetPixel(x, y, colors[i]);
		    }
		    texture2d.Apply();
		    UnityEngine.Object.Destroy(sourceTex);
		    return texture2d;
		}
		/// <summary>download sequence</summary>
		IEnumerator Download (Element element) {
			yield return CSingleton<Core>.Instance.StartCoroutine (SimpleDownload (element, GenerateWWW (element)));
			
		}
		/// <summary>DownloadAssetBundle on WebGL </summary>
		IEnumerator DownloadAssetBundleWebGL(Element element)
		{
			var fullurl = element.m_url+element.m_uriParams;
			var www = UnityEngine.Networking.UnityWebRequest.GetAssetBundle(fullurl,(uint)element.m_version,0);
			
			yield return CSingleton<Core>.Instance.StartCoroutine (SimpleDownload (element, www));
		}
		
		/// <summary>simple download sequenceT</summary>
		IEnumerator SimpleDownload (Element element, UnityEngine.Networking.UnityWebRequest www) {
			// Elapsed time is truncated to whole seconds: with m_timeout 20, the loop stops on the
			// first frame at or after 20.0 seconds.
			var reqTime= System.DateTime.Now;
			bool timeout=false;	
			var op = www.Send();
			while (op.isDone==false) {
				var span = System.DateTime.Now - reqTime;
				
				if (element.m_timeout > 0 && (int)span.TotalSeconds>=element.m_timeout) {
					timeout=true;
					break;
				}
				yield return null;
			}
			if (timeout==false) {
				if (string.IsNullOrEmpty (www.error)) {
					element.m_response.m_result = Core.ERROR.SUCCESS;
					element.m_response.m_type = element.m_type;// デフォルトタイプ
					bool isImage=false;
					// The leading bytes are matched against two fixed signatures; a match marks
					// the payload as an image for the texture types.
					byte[]bytes=www.downloadHandler.data;
					if(bytes!=null && bytes.Length>=4
					&& (bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3]==0x47) ){
						isImage=true;
					}
					else if(bytes!=null && bytes.Length>=4
				        &&(bytes[0] == 0xff && bytes[1] == 0xd8 && bytes[2] == 0xff ) ){
						isImage=true;
					}
					
					if (element.m_type == TYPE.TEXTURE) {
						if (isImage) {
							element.m_response.m_resTexture = CreateTexture(www.downloadHandler.data);
						} else {
							element.m_response.m_result = Core.ERROR.GENERAL_FAIL;
							element.m_response.m_resString="invalid image";
						}
					} else if (element.m_type == TYPE.TEXTURE_CACHE) {
						if (isImage) {
							// TEXTURE_CACHE writes the raw bytes straight to the expiring cache
							// with an extra true flag, so the response carries no texture and Run
							// does not cache it again.
							texCache.cache(element.m_cachingKey,bytes,element.m_expiresInSeconds,true);
						} else {
							element.m_response.m_result = Core.ERROR.GENERAL_FAIL;
							element.m_response.m_resString="invalid image";
						}
						
					} else if (element.m_type == TYPE.TEXTURE_CIRCLE_CROPPED) {
						if (isImage) {
							element.m_response.m_resTexture = CropCircle (CreateTexture (www.downloadHandler.data));
						} else {
							element.m_response.m_result = Core.ERROR.GENERAL_FAIL;
							element.m_response.m_resString="invalid image";
						}
						
					} else if (element.m_type == TYPE.BINARY||element.m_type==TYPE.ASSET_BUNDLE) {
						// For ASSET_BUNDLE, Run turns these bytes into a bundle only when a
						// caching key is set.
						element.m_response.m_resBytes = www.downloadHandler.data; // ダウンロード後、変換する
					} else {
						// STRING and STRING_WITH_PREFS both take the decoded text.
						element.m_response.m_resString = www.downloadHandler.text;
						// キャッシュ はダウンロード成功後 Run 内で実行
					}
				} else {
					// On a network or HTTP error, m_resString carries the error, the URL and each
					// response header as ( key , value ) pairs.
					element.m_response.m_result = Core.ERROR.GENERAL_FAIL;
					string header=string.Empty;
					var resheader=www.GetResponseHeaders();
					if(resheader!=null){
						foreach(var key in resheader.Keys){
							header+=(" ( "+key+" , " +resheader[key]+" )");
						}
					}
					element.m_response.m_resString=(www.error+"("+www.url+") header : "+header);
				}
			} else {
				// Only the result is set on timeout; the unfinished request is disposed below.
				element.m_response.m_result = Core.ERROR.TIME_OUT;
			}
			www.Dispose ();
			www = null;
		}
		
		private UnityEngine.Networking.UnityWebRequest GenerateWWW (Element element)
		{
			UnityEngine.Networking.UnityWebRequest www = null;
			if(element==null){
				throw new System.ArgumentNullException();
			}
			var fullurl = element.m_url+element.m_uriParams;
			// Asset bundle requests are plain GETs; every other type sends headers asking that no
			// cached copy be served.
			if(element.m_type==TYPE.ASSET_BUNDLE){
				www = UnityEngine.Networking.UnityWebRequest.Get(fullurl);
			}else{
				www = UnityEngine.Networking.UnityWebRequest.Get(fullurl);
				www.SetRequestHeader("Cache-Control","max-age=0, no-cache, no-store");
				www.SetRequestHeader("Pragma","no-cache");
			}
			
			
			return www;
		}
		/// <summary> キャッシュ読み込みを試みる </summary>
		private Response LoadFromCache (Element element)
		{
			// キャッシュ から読み込めない場合 m_response.m_result==Core.ERROR.GENERAL_FAIL として返す
			Texture2D tex = null;
			byte[] bytes = null;
			string str = null;
			AssetBundle bundle=null;
			element.m_response.m_result = Core.ERROR.GENERAL_FAIL;
			
			// Textures are looked up with version -1; TEXTURE_CACHE only checks that an entry
			// exists and attaches no texture.
			if (element.m_type == TYPE.TEXTURE || element.m_type == TYPE.TEXTURE_CIRCLE_CROPPED) {
				if ((tex = texCache.loadTexture(element.m_cachingKey,-1)) != null) {
					element.m_response.m_type = element.m_type;
					element.m_response.m_resTexture = tex;
					element.m_response.m_result = Core.ERROR.SUCCESS;
				}
			}  else if(element.m_type == TYPE.TEXTURE_CACHE) { 
				if(texCache.cached_state(element.m_cachingKey,-1) == (int)Core.ERROR.SUCCESS){
					element.m_response.m_type = element.m_type;
					element.m_response.m_result = Core.ERROR.SUCCESS;
				}
			}else if (element.m_type == TYPE.BINARY) {
				if ((bytes = libCache.load(element.m_cachingKey,element.m_version ))!=null) {
					element.m_response.m_type = element.m_type;
					element.m_response.m_resBytes = bytes;
					element.m_response.m_result = Core.ERROR.SUCCESS;
				}
			}else if (element.m_type == TYPE.ASSET_BUNDLE) {
				if ((bundle = libCache.loadAssetBundle(element.m_cachingKey,element.m_version))!=null) {
					element.m_response.m_type = element.m_type;
					element.m_response.m_resBundle = bundle;
					element.m_response.m_result = Core.ERROR.SUCCESS;
				}
			} else if (element.m_type == TYPE.STRING) {
				if ((str = libCache.loadText(element.m_cachingKey,element.m_version)) != null) {
					element.m_response.m_type = element.m_type;
					element.m_response.m_resString = str;
					element.m_response.m_result = Core.ERROR.SUCCESS;
				}
			} else { // STRING_WITH_PREFS
				// STRING_WITH_PREFS reads the player-prefs cache, still passing the element's
				// version.
				if ((str = prefCache.loadText(element.m_cachingKey,element.m_version)) != null) {
					element.m_response.m_type = element.m_type;
					element.m_response.m_resString = str;
					element.m_response.m_result = Core.ERROR.SUCCESS;
				}
			}
			return element.m_response;
		}
		/// <summary>テクスチャキャッシュ削除</summary>
		public void RemoveCachedTexture (string caching_key)
		{
			texCache.remove(caching_key);
		}
		/// <summary>テクスチャキャッシュ追加</summary>
		public void CacheTexture (string caching_key, Texture2D tex, long expires_in_seconds)
		{
			texCache.cache(caching_key,tex.EncodeToPNG(),expires_in_seconds);
		}
		private Texture2D CreateTexture (byte[] bytes)
		{
			bool isImage=false;
			TextureFormat format=TextureFormat.ARGB32;
			// The second signature selects RGB24 instead of ARGB32; bytes matching neither give
			// null.
			if(bytes.Length>=4 
			   && (bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3]==0x47) ){
				isImage=true;
			}
			else if(bytes.Length>=4 
			        &&(bytes[0] == 0xff && bytes[1] == 0xd8 && bytes[2] == 0xff ) ){
				isImage=true;
				format=TextureFormat.RGB24;
			}
			if(isImage==false){
				return null;
			}
			Texture2D tex = null;
			if (bytes != null) {
				// The 2×2 size is a placeholder; LoadImage resizes the texture to the image.
				tex = new Texture2D(2,2,format,false);
				tex.LoadImage (bytes);
				bytes = null;
			}
			return tex;
		}
		/// <summary>テクスチャキャッシュチェック</summary>
		public bool IsCachedTexture (string caching_key)
		{
			// Uses the same version -1 as the other texture lookups.
			if(texCache.is_cached_texture(caching_key,-1)){
				return true;
			}
			return false;
		}
		public Texture2D LoadCachedTexture (string caching_key)
		{
			Texture2D tex=texCache.loadTexture(caching_key,-1);
			return tex;
		}
		/// <summary>クリアキュー</summary>
		private void ClearQueue ()
		{
			lock (m_queue) {
				m_queue.Clear ();
				m_downloading_queue.Clear ();
			}
		}
	}
}
