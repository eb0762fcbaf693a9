/*
 * Runs the daily bonus scene: it registers a FeedbackItem pool, then, once the scene load
 * completes, opens the daily bonus popup when the bonus time has come, or else goes to the slots
 * lobby, first delivering any unconsumed spin-of-fortune purchase. move_to_slots_lobby loads the
 * lobby with a callback that receives failed download names, sends them to tracking and shows an
 * alert whose close handler disconnects and returns to the title scene.
 */
namespace BelraTia.DailyBonusScene
{
    public class DailyBonusManager : ManagerBase
    {
        protected override void init_pooling_data_by_hardcode()
        {
            // One pool entry, with an initial count of 3 and a maximum of 10.
            _pooling_data_by_hardcode = new core.system.objectpool.ObjectPoolingData[1];


            _pooling_data_by_hardcode[0] = new core.system.objectpool.ObjectPoolingData();
            
            _pooling_data_by_hardcode[0].poolId = "FeedbackItem Pool";
            _pooling_data_by_hardcode[0].pathname = "common/FeedbackItem";
            _pooling_data_by_hardcode[0].initCount = 3;
            _pooling_data_by_hardcode[0].maxCount = 10;
        }


        protected override void OnStart()
        {
            BaseScene.AdvertisementManager.Instance.create_rewarded_video();

            BaseScene.SceneManager.Instance.LoadComplete(delegate () {
                // Due when the notify data exists and its modify time is not later than now:
                // modify time 1000 against timestamp 1200 opens the popup; missing notify data
                // takes the lobby path.
                if (core.foundation.CSingleton<GlobalInstance>.Instance.data._free_bonus_info_notify != null && core.foundation.CSingleton<GlobalInstance>.Instance.data._free_bonus_info_notify._body._daily_diamond_bonus_modify_time <= core.foundation.CSingleton<core.Core>.Instance.timestamp())
                {
                    PopDailyBonus2 popup = (PopDailyBonus2)core.foundation.CSingleton<GlobalInstance>.Instance.popupManager.CreatePopup("DailyWheelPopup/DailyBonus2");

                    if (popup != null)
                    {
                        core.foundation.CSingleton<GlobalInstance>.Instance.data.mine._is_show_daily_bonus_ = true;

                        // OpenDailyPop is registered before the show call so it runs once the
                        // popup is shown.
                        popup.SetOnShow(delegate ()
                        {
                            popup.OpenDailyPop();
                        });
                        popup.ShowWithoutAnimation();
                    }
                }
                else
                {
                    if (BaseScene.IAPManager.Instance.is_unconsumed_spin_of_fortune(null))
                    {
                        // The lobby move is the delivery callback, so the scene changes only after
                        // delivery reports back.
                        BaseScene.IAPManager.Instance.delivery_product(move_to_slots_lobby);
                    }
                    else
                    {
                        move_to_slots_lobby();
                    }
                }
            });
        }


        public void move_to_slots_lobby()
        {
            BaseScene.SceneManager.Instance.LoadScene("SlotsLobby", delegate (string[] downloadFailed) {
                core.foundation.CSingleton<TrackingManager>.Instance.track(5, delegate ()
                {
                    // Failures a and b give {"usn":"<user no>","list":["a","b"]}; the comma after
                    // the last name is trimmed, and an empty list ends in "[" so nothing is
                    // trimmed and the array is empty.
                    string data =
                    "{" +
                    "\"usn\":\"" + core.foundation.CSingleton<GlobalInstance>.Instance.data.mine._user_no + "\"," +
                    "\"list\":[";

                    for (int ii = 0; ii < downloadFailed.Length; ++ii)
                    {
                        data += "\"" + downloadFailed[ii] + "\",";
                    }

                    if (data.EndsWith(","))
                    {
                        data = data.TrimEnd(',');
                    }

                    data += "]}";


                    return data;
                });

                core.foundation.CSingleton<GlobalInstance>.Instance.popupManager.Alert(string.Format(core.foundation.CSingleton<StringPack>.Instance.STRING_SCENE_LOAD_FAIL, "SlotsLobby"), null, delegate (int closingOption)
                {
                    Networker.Instance.Disconnect();
                    BaseScene.SceneManager.Instance.LoadScene("Title", null);
                });
            });
        }
    }
}
