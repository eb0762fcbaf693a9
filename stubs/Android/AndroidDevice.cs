// Stand-in for the Android device and the game's Java plugin on the Unity player activity.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Answers the activity's plugin methods. Billing answers unpaid unless a test approved the
	/// product; no ad ever loads. Callbacks reach the GameObject "core.Core" on the next frame.
	/// </summary>
	public static class AndroidDevice
	{
		/// <summary>Every call the activity received, in order: the method name, then its arguments.</summary>
		public static readonly List<object[]> Calls = new List<object[]>();
		/// <summary>Scheduled local notifications: the _SetLocalNotification arguments (id, title, message, seconds, action[, repeat]).</summary>
		public static readonly List<object[]> Notifications = new List<object[]>();
		/// <summary>The store the app was installed from (_Get_Market).</summary>
		public static int Market = 1;
		/// <summary>The SIM/locale country (_DeviceCountryCode).</summary>
		public static string CountryCode = "US";

		internal static readonly AndroidJavaObject activity = new AndroidJavaObject();
		static readonly List<string> approved = new List<string>();
		static readonly List<string> owned = new List<string>();

		/// <summary>A test's approval: the next _Purchase of this product succeeds.</summary>
		public static void ApprovePurchase(string productId)
		{
			approved.Add(productId);
		}

		public static void Reset()
		{
			Calls.Clear();
			Notifications.Clear();
			approved.Clear();
			owned.Clear();
			Market = 1;
			CountryCode = "US";
		}

		internal static object call(string method, object[] args)
		{
			object result = null;
			switch (method) {
			case "_Android_Init":
			case "_InitPayment":
			case "_QueryPurchased":
			case "_TrackPurchase":
			case "_TrackEvent":
			case "_TrackEventPurchase":
			case "_set_admob_ad_unit_id":
			case "_add_vungle_placement":
				break;
			case "_Purchase": {
				string product = (string)args[0];
				if (approved.Remove(product)) {
					owned.Add(product);
					send("OnPaymentQueued", product);
				} else {
					send("OnPaymentFailed", product);
				}
				break;
			}
			case "_PeekPurchased": result = string.Join(",", owned); break;
			case "_ConsumePurchased": owned.Remove((string)args[0]); break;
			case "_ProductInfo": result = string.Empty; break; // no store catalogue
			case "_SetLocalNotification":
				Notifications.RemoveAll(n => n[0].Equals(args[0]));
				Notifications.Add(args);
				break;
			case "_CancelNotification": Notifications.RemoveAll(n => n[0].Equals(args[0])); break;
			case "_DeviceID": result = stored("android_id").Substring(0, 16); break;
			case "_DeviceID2": result = stored("uuid"); break;
			case "_ADID": result = new Guid(stored("adid")).ToString(); break;
			case "_PushToken": result = stored("push_token"); break;
			case "_GetRewardKey": result = stored("reward_key"); break;
			case "_GetShareRewardKey": result = stored("share_reward_key"); break;
			case "_GetAdRewardKey": result = stored("ad_reward_key"); break;
			case "_Get_Market": result = Market; break;
			case "_DeviceCountryCode": result = CountryCode; break;
			case "_DeviceTotalMemory": result = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes.ToString(); break;
			case "_AvailableDiskSpace": result = (int)(new DriveInfo(Application.persistentDataPath).AvailableFreeSpace / (1024 * 1024)); break;
			case "_Initialize_Advertisement": result = false; break; // no ad network
			case "_is_loaded_rewarded_video": result = false; break;
			case "_create_rewarded_video": send("rewarded_video_failed_to_load", "3"); break; // no fill
			case "_show_rewarded_video": send("rewarded_video_on_closed", null); break;
			default: throw new MissingMethodException("UnityPlayerActivity", method);
			}
			var record = new object[args.Length + 1];
			record[0] = method;
			args.CopyTo(record, 1);
			Calls.Add(record);
			return result;
		}

		static void send(string method, string arg)
		{
			Host.Post(() => {
				var go = GameObject.Find("core.Core");
				if (go == null) return;
				if (arg == null) go.SendMessage(method);
				else go.SendMessage(method, arg);
			});
		}

		/// <summary>A random value made once per device and kept under persistentDataPath.</summary>
		static string stored(string name)
		{
			string path = Path.Combine(Application.persistentDataPath, "android_device.txt");
			if (File.Exists(path)) {
				foreach (string line in File.ReadAllLines(path)) {
					if (line.StartsWith(name + "=")) return line.Substring(name.Length + 1);
				}
			}
			string value = Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.AppendAllText(path, name + "=" + value + "\n");
			return value;
		}
	}
}
