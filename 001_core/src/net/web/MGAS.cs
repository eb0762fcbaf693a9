/*
 * Sends requests to a JSON web API and passes the response text or error string to a callback.
 * Callers take an Element from the static pool with Create, which returns null once 50 exist and
 * none are free. They set the controller path, GET path segments and an optional JSON body, then
 * pass it to Enq. Enq queues it and keeps up to four Run coroutines on the Core singleton. Each
 * dequeues in order, builds a WWW against the base set by SetApiURL, and polls it until it is done
 * or timed out. Timed-out requests are re-queued while retries remain; otherwise the callback runs
 * and the Element returns to the pool.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using core;
using core.net.web;
using core.foundation;
using SimpleJSON;

namespace core.net.web
{
	public class MGAS : CDisposable
	{
		protected override void FreeManagedObjects ()
		{
			// Queued elements are dropped without their callbacks running, and the static pool
			// shared by all MGAS instances is emptied.
			if(m_queue!=null){
				while(m_queue.Count>0){
					m_queue.Dequeue();
				}
			}
			Element.Clear();
		}
		public class Element
		{
			string _controller;
			string _GetParams;
			/// <summary>
			/// Null means a GET; once set, the request is a POST with this JSON as its body.
			/// </summary>
			JSONNode _PostParams;
			Callback _Callback;
			/// <summary>
			/// Extra attempts after a timeout only; other errors are reported at once.
			/// </summary>
			int _RetryCount;
			int _Timeout;
			bool _DisableHMACAuth;
			private static Queue<Element> _pool=null;
			private static int _created=0;
			private static int _max=0;
			public Element(){
				this.RetryCount=1;
				this.Timeout=20;
			}
			public string Controller {
				get {
					return _controller;
				}
				private set {
					_controller = value;
				}
			}
			public Element SetController(string controller)
			{
				_controller = controller;
				return this;
			}
			public string GetParams {
				get {
					return _GetParams;
				}
				private set {
					_GetParams = value;
				}
			}
			/// <summary>
			/// Slashes are trimmed at the join so one separates each segment: "/a/" plus "/b" gives
			/// "/a/b", and the first call on an empty path with "x" gives "/x".
			/// </summary>
			public Element AddGetParam(string getParam)
			{
				char[] slash = {'/'};
				getParam=getParam.TrimStart(slash);
				if(!string.IsNullOrEmpty(this.GetParams)){
					this.GetParams=this.GetParams.TrimEnd(slash);
				}
				this.GetParams=this.GetParams+"/"+getParam;
				return this;
			}
			private Element ResetGetParam(){
				this.GetParams=string.Empty;
				return this;
			}
			
			public JSONNode PostParams {
				get {
					return _PostParams;
				}
				private set {
					_PostParams = value;
				}
			}
			public Element AddPostParam(string key,string value)
			{
				// The JSON object is created on first use; a repeated key overwrites its earlier
				// value.
				if(PostParams==null){
					JSONObject j = new JSONObject();
					PostParams=j;
				}
				PostParams[key] = value;
				return this;
			}
			private Element ResetPostParam(){
				PostParams=null;
				return this;
			}
			
			
			public Callback Callback {
				get {
					return _Callback;
				}
				private set {
					_Callback = value;
				}
			}
			public Element SetCallback(Callback callback)
			{
				this.Callback = callback;
				return this;
			}
			
			public int RetryCount {
				get {
					return _RetryCount;
				}
				private set {
					_RetryCount = value;
				}
			}
			public Element SetRetryCount(int retryCount)
			{
				// Negative values are ignored and keep the previous count.
				if(retryCount>=0)
				{
					this.RetryCount=retryCount;
				}
				return this;
			}
			
			public int Timeout {
				get {
					return _Timeout;
				}
				private set {
					_Timeout = value;
				}
			}
			public Element SetTimeout(int timeout)
			{
				// Values outside 5 to 60 are ignored: 3 keeps the previous timeout, 30 replaces
				// it.
				if(timeout>=5 && timeout <= 60)
				{
					this.Timeout=timeout;
				}
				return this;
			}
			public bool DisableHMACAuth
			{
				get {
					return _DisableHMACAuth;
				}
				private set {
					_DisableHMACAuth = value;
				}
			}
			public Element DisableHMAC(){
				_DisableHMACAuth=true;
				return this;
			}
			private Element ResetDisableHMAC(){
				_DisableHMACAuth=false;
				return this;
			}
			
			public static Element Create(){
				if(_pool==null){
					_pool=new Queue<Element>();
					_max=50;
				}
				var ret=(Element)null;
				if(_pool.Count==0){
					// Return never lowers _created, so once 50 exist, new requests depend on
					// pooled ones and Create can return null; callers must check.
					if(_created<_max){
						ret=new Element();
						++_created;
					}else{
						return null;
					}
				}else{
					ret=_pool.Dequeue();
				}
				return ret;
			}
			public static void Return(Element element)
			{
				// Restores the constructor defaults and clears all request data before pooling.
				element
				.SetController(null)
				.ResetGetParam()
				.ResetPostParam()
				.SetCallback(null)
				.SetRetryCount(1)
				.SetTimeout(20)
				.ResetDisableHMAC()
				;
				// After Clear (MGAS disposed) a request still running has no pool to go back to.
				if(_pool==null)return;
				_pool.Enqueue(element);
			}
			public static void Clear()
			{
				if(_pool==null)return;
				// Only pooled Elements are reset; ones queued or in flight are left as they are.
				while(_pool.Count>0){
					var element=_pool.Dequeue();
					element.ResetPostParam();
				}
				_pool.Clear();
				_pool=null;
				_created=0;
			}
			

		}
		public delegate void Callback(Core.ERROR result,string response);
		
		/// <summary>
		/// Also the lock object for queue access.
		/// </summary>
		private Queue<Element> m_queue = new Queue<Element>();
		private int threadCnt=0;
		private int maxThread = 4;
		
		private string _apiURL;

		public MGAS():base(){
		}
		public bool SetApiURL(string apiURL){
			// Stored without trailing slashes: controllers start with one.
			apiURL=apiURL.TrimEnd(new char[]{'/'});
			if(_apiURL==apiURL){
				return false;
			}
			_apiURL=apiURL;
			return true;
		}
		public void Enq(Element element)
		{
			lock (m_queue) {
				m_queue.Enqueue (element);
			}
			if (threadCnt < maxThread) {
				++threadCnt;
				CSingleton<Core>.Instance.StartCoroutine (Run ());
			}
		}
		private WWW GenerateWWW (Element element,Dictionary<string,string> postHeader)
		{
			WWW www=null;
			if(element==null || postHeader==null){
				throw new System.ArgumentNullException();
			}
			// Base, then controller, then GET segments: "base" + "/user" + "/1" gives
			// "base/user/1".
			string apiURL = _apiURL+element.Controller+element.GetParams;
			if(element.PostParams==null){
				www=new WWW(apiURL);
			}else{
				// The shared header dictionary's Content-Length is overwritten with this body's
				// UTF-8 byte count before each POST.
				postHeader["Content-Length"]=System.Text.Encoding.UTF8.GetBytes(element.PostParams.ToString()).Length.ToString();
				if(!element.DisableHMACAuth){
				}
				www=new WWW(apiURL,System.Text.Encoding.UTF8.GetBytes(element.PostParams.ToString()),postHeader);
			}
			return www;
		}
		private IEnumerator Run()
		{
			bool reqTimeOut = false;
			// Created once per coroutine and reused for every POST that coroutine sends.
			Dictionary<string,string> apiPostHeader=new Dictionary<string, string>();
			apiPostHeader.Add ("Content-Type", "application/json");
			apiPostHeader.Add ("Content-Length", string.Empty);
			string text=string.Empty;
			string error=string.Empty;
			string resHeader=string.Empty;
			Dictionary<string, string> responseHeader=null;
			while (true) {
				// Yields before each dequeue, so a newly started Run sends its first request a
				// frame later.
				yield return null;
				Element element=null;
				lock(m_queue){
					element=null;
					if(m_queue.Count>0){
						element=m_queue.Dequeue();
					}
					if(element==null){
						break;
					}
				}
				reqTimeOut=false;
				{
					ulong reqTime= CSingleton<Core>.Instance.timestamp();
					WWW www = GenerateWWW(element,apiPostHeader);
					while (www.isDone==false) {
						// Times out once the Core timestamp has advanced by at least Timeout since
						// the send; the request is disposed at once.
						if(element.Timeout>0 && element.Timeout <= (int)(CSingleton<Core>.Instance.timestamp()-reqTime)){
							reqTimeOut=true;
							www.Dispose();
							www=null;
							break;
						}
						yield return null;
					}
					if(reqTimeOut){
						// With the default RetryCount of 1, the first timeout re-queues at the
						// tail with 0 left and the second reports TIME_OUT. continue skips Return,
						// so the Element stays out of the pool while it waits.
						if(element.RetryCount>0){
							element.SetRetryCount(element.RetryCount-1);
							lock (m_queue) {
								m_queue.Enqueue(element);
							}
							continue; 
						}else{
							if(element.Callback!=null){
								// Callback exceptions are logged so the coroutine keeps serving
								// the queue.
								try{
									element.Callback(Core.ERROR.TIME_OUT," |time out| "+element.Controller+element.GetParams);
								}catch(System.Exception e){
									Debug.LogException(e);
								}
							}						
						}
					}else{
						try{
							// text, error and headers live across loop iterations and are cleared
							// after each use.
							text=www.text;
							error=www.error;
							responseHeader=www.responseHeaders;
						}catch(System.Exception){
						}
						www.Dispose();
						www=null;
						if(string.IsNullOrEmpty(error)){							
							if(element.Callback!=null){
								try{
									element.Callback(Core.ERROR.SUCCESS,text);
								}catch(System.Exception e){
									Debug.LogException(e);
								}
							}
							text=string.Empty;
						}else{
							if(responseHeader!=null){
								foreach(var key in responseHeader.Keys){
									resHeader+=("("+key+","+responseHeader[key]+")");
								}
							}
							if(element.Callback!=null){
								try{
									// Failures pass the error string, not the response body.
									element.Callback(Core.ERROR.GENERAL_FAIL,error);
								}catch(System.Exception e){
									Debug.LogException(e);
								}
							}						
							error=string.Empty;
						}
						responseHeader=null;
					}
				}
				
				// Reached after a success, a failure or a final timeout.
				Element.Return(element);
				element=null;
				yield return null;
			}
			if (threadCnt > 0) {
				--threadCnt;
			}
		}

	
	}
}
