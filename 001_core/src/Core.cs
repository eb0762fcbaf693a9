/*
 * Bridges the Unity game to an Android activity. Awake fetches the current UnityPlayer activity
 * once, and almost every other method is a thin JNI call on it by method name, covering billing,
 * event tracking, device identifiers, local notifications and rewarded video ads. Results come
 * back either as return values or through public methods on this singleton that forward to an
 * IPaymentHandler or IAdvertisementHandler set by the game. It also keeps a server-corrected UTC
 * clock and a list of CDisposable managers that are disposed when the singleton is destroyed.
 * Since mAOSExtension is assigned only in Awake, every bridged call needs Awake to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using core.foundation;

namespace core {
public class Core : CSingleton<Core> {
	/// <summary>
	/// Status codes in which SUCCESS is 0 and each failure is negative.
	/// </summary>
	public enum ERROR {
		TIME_OUT = -2,
		GENERAL_FAIL = -1,
		SUCCESS = 0,
	};

	/// <summary>
	/// Receives billing results; Core itself forwards only the string overloads, from
	/// OnPaymentQueued and OnPaymentFailed, so the int overloads are reached only if other code
	/// calls them.
	/// </summary>
	public interface IPaymentHandler {
		void OnPaymentQueued (string result);
		void OnPaymentQueued (int count);

		void OnPaymentFailed (string result);
		void OnPaymentFailed (int code);
		void OnPaymentFailed (int code, string error_string);
	}

	/// <summary>
	/// Receives rewarded-video events; rewarded_video_on_closed is raised by the check_closed
	/// coroutine rather than directly, and the failure code arrives already parsed to int.
	/// </summary>
	public interface IAdvertisementHandler {
		void rewarded_video_on_rewarded (string reward);
        void rewarded_video_on_closed ();
        void rewarded_video_on_loaded();
        void rewarded_video_failed_to_load(int error);
        void rewarded_video_on_completed();
    }

    /// <summary>
    /// The Android activity object; it is null until Awake, so a bridged call made before that
    /// throws a NullReferenceException.
    /// </summary>
    private AndroidJavaObject mAOSExtension;

    // manager.
    private List<CDisposable> managers;
	public static core.system.version CoreVersion { get { return coreVersion; } }
	static core.system.version coreVersion = new core.system.version (0, 0, 10);

    ////////////////////////////////////////////////////////////////////////////////
    // Unity apis...

    void Awake() {
        // Reads the static currentActivity field of UnityPlayer; each underscore-prefixed method
        // used below is looked up on that activity by name at call time.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        mAOSExtension = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        // Passes true when logging is ON or FILE, so the native debug mode follows
        // Debug.m_DebugLevel as it stands at Awake; later changes to the level are not sent.
        mAOSExtension.Call("_Android_Init", Debug.m_DebugLevel != Debug.DEBUGGER.OFF);
    }

    public void Add(CDisposable disposable)
    {
        // The list is created lazily on the first Add, even when the argument is null; Remove and
        // OnDestroy treat a null list as empty.
        if (this.managers == null) {
            this.managers = new List<CDisposable>();
        }

        if (disposable == null) {
            return;
        }

        if (managers == null) {
            return;
        }

        // Locks on the list itself; duplicates are ignored, so a manager added twice is disposed
        // only once.
        lock (managers) {
            if (!managers.Contains(disposable)) {
                managers.Add(disposable);
            }
        }
    }

    public void Remove(CDisposable disposable)
    {
        if (managers != null) {
            lock (managers) {
                // Removing an unknown or null entry does nothing.
                if (managers.Contains(disposable)) {
                    managers.Remove(disposable);
                }
            }
        }
    }
    override protected void OnDestroy() {
        if (this.managers != null) {
            lock (managers) {
                // Disposes in reverse order of addition. Walking by index from the end means a
                // Dispose that removes its own entry through Remove (the lock is re-entrant on the
                // same thread) does not shift the entries still to be visited.
                for (int i = managers.Count -1 ; 0 <= i ; --i) {
                    managers[i].Dispose();
                }

                managers.Clear();
            }

            // After this, a later Add starts a fresh list.
            managers = null;
        }

        // The base call marks the singleton as quitting, after which Core.Instance returns null.
        base.OnDestroy();
    }

    ////////////////////////////////////////////////////////////////////////////////
    // UTC timestamp...

    System.TimeSpan m_gap = new System.TimeSpan(0);

    /// <summary>
    /// Unix epoch in UTC; every timestamp here counts whole seconds from it.
    /// </summary>
    System.DateTime m_epoc = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

    /// <summary>
    /// Returns server-adjusted seconds since the epoch: local UTC time minus the offset set by
    /// SetServerTimeStamp, truncated by the ulong cast. With no server time set, the offset is zero
    /// and this is simply the local clock.
    /// </summary>
    public ulong timestamp() {
        return (ulong)(System.DateTime.UtcNow - m_gap).Subtract(m_epoc).TotalSeconds;
    }

    public System.DateTime epoc() {
        return m_epoc;
    }

    public void SetServerTimeStamp (ulong unix_timestamp) {
        System.DateTime server_time = System.DateTime.UtcNow;
        // Stores local minus server time as the offset. Example: the local clock reads 1000 s
        // since the epoch and the server sends 990, so m_gap is 10 s; 60 s later timestamp()
        // returns 1060 - 10 = 1050. A local clock running behind gives a negative offset, which
        // works the same way.
        m_gap = System.TimeSpan.FromSeconds(server_time.Subtract(m_epoc).TotalSeconds - unix_timestamp);
    }

    ////////////////////////////////////////////////////////////////////////////////
    // billing...

    public void InitPayment(string param) {
        mAOSExtension.Call("_InitPayment", param);
    }

	public void Purchase(string productId) {
        mAOSExtension.Call("_Purchase", productId);
    }

	private IPaymentHandler paymentHandler;
	public void SetPaymentHandler(IPaymentHandler handler) {
        paymentHandler = handler;
    }

	/// <summary>
	/// Public entry points that forward a queued or failed payment result to the handler; when no
	/// handler is set, the result is dropped.
	/// </summary>
	public void OnPaymentQueued (string result) {
		if(paymentHandler != null) {
			paymentHandler.OnPaymentQueued (result);
		}
	}
	public void OnPaymentFailed (string result) {
		if(paymentHandler != null) {
			paymentHandler.OnPaymentFailed (result);
		}
	}

    public void QueryPurchased() {
        mAOSExtension.Call("_QueryPurchased");
    }

    public string PeekPurchased() {
        string result = mAOSExtension.Call<string>("_PeekPurchased");
        return result;
    }

    public void ConsumePurchased(string param) {
        mAOSExtension.Call("_ConsumePurchased", param);
    }

    public string ProductInfo(string product_id) {
        return mAOSExtension.Call<string>("_ProductInfo", product_id);
    }

    public void TrackPurchase(string product_id) {
        mAOSExtension.Call("_TrackPurchase", product_id);
    }

    public void TrackEvent(string eventName, string jsonStringValues) {
        mAOSExtension.Call("_TrackEvent", eventName, jsonStringValues);
    }

    public void TrackEvent(string eventName, string product_id, string jsonStringValues) {
        mAOSExtension.Call("_TrackEventPurchase", eventName, product_id, jsonStringValues);
    }

    ////////////////////////////////////////////////////////////////////////////////

    private string m_DeviceID									= string.Empty; 
    /// <summary>
    /// Fetched once and then cached, but only a non-empty value is cached, so an empty or null
    /// answer is asked for again on the next call. DeviceID2 and PushToken follow the same pattern.
    /// </summary>
    public string DeviceID() {
        if (!string.IsNullOrEmpty(m_DeviceID)) {
            return m_DeviceID;
        }

        m_DeviceID = mAOSExtension.Call<string>("_DeviceID");
        return m_DeviceID;
    }

    private string m_DeviceID2 = string.Empty;
    public string DeviceID2() {
        if (!string.IsNullOrEmpty(m_DeviceID2)) {
            return m_DeviceID2;
        }

        m_DeviceID2 = mAOSExtension.Call<string>("_DeviceID2");
        return m_DeviceID2;
    }

    /// <summary>
    /// Not cached: ADID and the reward-key getters query the native side on every call.
    /// </summary>
    public string ADID() {
        return mAOSExtension.Call<string>("_ADID");
    }

    public string GetRewardKey() {
        return mAOSExtension.Call<string>("_GetRewardKey");
    }

    public string GetShareRewardKey() {
        return mAOSExtension.Call<string>("_GetShareRewardKey");
    }

	private string m_PushToken = string.Empty;
	public string PushToken() {
		if(!string.IsNullOrEmpty(m_PushToken)) {
			return m_PushToken;
		}

        m_PushToken = mAOSExtension.Call<string>("_PushToken");

		return m_PushToken;
	}

	public int GetMarket()
	{
		return mAOSExtension.Call<int>("_Get_Market");
	}

    /// <summary>
    /// The native side returns the size as text; null, empty or unparsable text yields 0.
    /// </summary>
    public ulong DeviceTotalMemory() {
        string result = null;
        ulong memory = 0;
        result = mAOSExtension.Call<string>("_DeviceTotalMemory");

        if (!string.IsNullOrEmpty(result)) {
            ulong.TryParse(result, out memory);
        }

        return memory;
    }

    public void SetLocalNotification(int notification_group_id, string title, string message, int second, string action, int badge_count) {
        mAOSExtension.Call("_SetLocalNotification", notification_group_id, title, message, second, action);
    }

	/// <summary>
	/// A repeat_interval of zero or less selects the five-argument native call, the same as the
	/// shorter overload; a positive value adds the interval as a sixth, long argument.
	/// </summary>
	public void SetLocalNotification(int notification_group_id, string title, string message, int second, string action, int badge_count, long repeat_interval) {
		if(repeat_interval > 0)
        	mAOSExtension.Call("_SetLocalNotification", notification_group_id, title, message, second, action, repeat_interval);
		else
			mAOSExtension.Call("_SetLocalNotification", notification_group_id, title, message, second, action);
    }

    public void CancelNotification(int notification_group_id) {
        mAOSExtension.Call("_CancelNotification", notification_group_id);
    }

	public int AvailableDiskSpace(bool is_external_android) {

		return mAOSExtension.Call<int>("_AvailableDiskSpace", is_external_android);
	}

	/// <summary>
	/// Returns false without any native call.
	/// </summary>
	public bool RequestReview()	{
        return false;
	}

	public string GetDeviceCountryCode() {
		return mAOSExtension.Call<string>("_DeviceCountryCode");
	}

    /////////////////////////////////////////////////////////////////////

    public bool InitializeAdvertisement(string admob_app_id_) {
        // Returns the native side's success flag; the ad unit and placement setters below are
        // plain calls with no result.
        return mAOSExtension.Call<bool>("_Initialize_Advertisement", admob_app_id_);
    }

    public void SetAdmobADUnitID(string admob_ad_unit_id_) {
        mAOSExtension.Call("_set_admob_ad_unit_id", admob_ad_unit_id_);
    }

    public void AddVunglePlacement(string vungle_placement_) {
        mAOSExtension.Call("_add_vungle_placement", vungle_placement_);
    }

    public void CreateRewardedVideo () {
        mAOSExtension.Call("_create_rewarded_video");
    }

    public bool IsLoadedRewardedVideo () {
        return mAOSExtension.Call<bool>("_is_loaded_rewarded_video");
    }

    /// <summary>
    /// Sets the shared playing flag before starting check_closed, which polls it once a second. As
    /// a result, the handler's on_closed arrives up to about a second after the native close, on
    /// the main thread. Each call starts its own poller, so two calls before one close yield two
    /// on_closed callbacks.
    /// </summary>
    public void ShowRewardedVideo() {
        mAOSExtension.Call("_show_rewarded_video");

        is_playing_rewarded_video = true;
        StartCoroutine("check_closed");
    }

    public string GetAdRewardKey() {
        return mAOSExtension.Call<string>("_GetAdRewardKey");
    }

	private IAdvertisementHandler advertisementHandler;
	public void SetAdvertisementHandler(IAdvertisementHandler handler) {
        advertisementHandler = handler;
    }

    /// <summary>
    /// Created once and reused by every poll, so each wait does not allocate.
    /// </summary>
    WaitForSeconds _wait_a_sec = new WaitForSeconds(1.0f);

    /// <summary>
    /// Static, so it is shared across instances; it is set by ShowRewardedVideo and cleared only by
    /// rewarded_video_on_closed.
    /// </summary>
    public static bool is_playing_rewarded_video = false;
    IEnumerator check_closed() {
        // Waits at least one second even if the flag is already clear, because the check comes
        // after the first wait.
        do {
            yield return _wait_a_sec;
        } while (is_playing_rewarded_video);

        if (advertisementHandler != null) {
            advertisementHandler.rewarded_video_on_closed();
        }
    }

    public void rewarded_video_on_rewarded (string reward) {
        if (advertisementHandler != null) {
            advertisementHandler.rewarded_video_on_rewarded(reward);
        }
    }

    /// <summary>
    /// Only clears the flag; the handler learns of the close from check_closed.
    /// </summary>
    public void rewarded_video_on_closed () {
        is_playing_rewarded_video = false;
    }

    public void rewarded_video_on_loaded () {
        if (advertisementHandler != null) {
           advertisementHandler.rewarded_video_on_loaded();
        }
    }


    /// <summary>
    /// The code arrives as text and is parsed here; "3" reaches the handler as 3, while a
    /// non-numeric value such as "abc" reaches it as 0.
    /// </summary>
    public void rewarded_video_failed_to_load (string error_code) {
        if (advertisementHandler != null) {
            int int_error_code = 0;
            int.TryParse(error_code, out int_error_code);
            advertisementHandler.rewarded_video_failed_to_load(int_error_code);
        }
    }

    public void rewarded_video_on_completed () {
        if (advertisementHandler != null) {
            advertisementHandler.rewarded_video_on_completed();
        }
    }

    /// <summary>
    /// Safe-area insets are fixed at 0 on this side.
    /// </summary>
    public float GetSafeAreaTop() {
        return 0;
    }

    public float GetSafeAreaBottom() {
        return 0;
    }

    public float GetSafeAreaLeft() {
        return 0;
    }

    public float GetSafeAreaRight() {
        return 0;
    }
}
}
