/*
 * Runs the lobby's login reward popup. It shows a ladder of step rows, a countdown to the next
 * collectable step and a shop bonus countdown, with buttons to collect, open the fan page, open
 * the shop or watch a rewarded video. setup_and_show caches the background, the cache-finished
 * hook calls Show, and the ShowAnimation override rebuilds the rows and starts the once-a-second
 * time_tick coroutine. Collecting sends the next step id to the server, turns the returned totals
 * into gained amounts and shows a result popup whose close callback advances the rows and restarts
 * the tick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using core;
using core.foundation;
using BelraTia;
using BelraTia.BaseScene;
using BelraTia.Common;
using BelraTia.LobbyCommon;
using BelraTia.UI.Popup;
using BelraTia.UI.Text;

namespace BelraTia.SlotsLobbyScene
{
    /// <summary>
    /// 로그인 보상 팝업
    /// </summary>
    public class PopLoginReward : PopupBase
    {
        /// <summary>
        /// Holds the next-step countdown text _txt_cooldown; time_tick shows it while a step is
        /// still to be collected and hides it once the ladder is finished.
        /// </summary>
        [SerializeField]
        private GameObject _obj_cooldown;
        [SerializeField]
        private TextExt _txt_cooldown;
        /// <summary>
        /// time_tick shows this only together with _obj_reset, when the ladder is finished, data is
        /// loaded and a rewarded video is ready.
        /// </summary>
        [SerializeField]
        private GameObject _obj_watch_video;
        /// <summary>
        /// Its interactable flag is cleared while a payout request is pending and set again on a
        /// null response or after the result popup closes; time_tick toggles its GameObject
        /// instead.
        /// </summary>
        [SerializeField]
        private Button _btn_collect;
        /// <summary>
        /// _obj_reset and _obj_waiting are the two finished-ladder states: reset when a rewarded
        /// video is ready, waiting otherwise; both show the same time-until-reset text.
        /// </summary>
        [SerializeField]
        private GameObject _obj_reset;
        [SerializeField]
        private TextExt _txt_reset_cooldown;
        [SerializeField]
        private GameObject _obj_waiting;
        [SerializeField]
        private TextExt _txt_waiting_cooldown;
        /// <summary>
        /// Shown while the shop bonus is still cooling down, with _txt_shop_bonus_cooldown holding
        /// the remaining time.
        /// </summary>
        [SerializeField]
        private GameObject _obj_shop_bonus_deactivated;
        [SerializeField]
        private TextExt _txt_shop_bonus_cooldown;
        [SerializeField]
        private RawImage _img_background;

        /// <summary>
        /// Parent of the step rows built by reset_view; a row's child index is its step number
        /// minus one, so last_step_id indexes the row of the next step.
        /// </summary>
        [SerializeField]
        private Transform _trs_reward_item_root;

        /// <summary>
        /// Handle of the running time_tick coroutine, or null when none runs; reset_time_tick and
        /// onClose stop it through this handle.
        /// </summary>
        private Coroutine _coroutine_time_tick = null;

        public void setup_and_show()
        {
            // Registers the background texture under the CDN path; nothing is shown until
            // start_cache_image finishes and on_finish_cache_image runs.
            base.cache_image(string.Format("{0}/tex/login_reward/{1}", GlobalDefine.cdnURL, "LoginRewardBG.jpg"), _img_background);

            base.start_cache_image();
        }

        /// <summary>
        /// 이미지가 다 캐싱 되었다.
        /// 보상 정보를 리셋, 팝업을 연다.
        /// </summary>
        protected override void on_finish_cache_image()
        {
            Show();
        }

        protected override IEnumerator ShowAnimation()
        {
            // Rebuilds the rows and restarts the tick before the popup appears.
            reset_view();

            // Waits one frame; Unity defers Destroy to the end of the frame, so the old rows
            // removed in reset_view are gone by the time onShow runs.
            yield return null;

            onShow();
        }

        protected override void onClose()
        {
            // Stops the tick so it no longer writes to this popup's texts after closing; the
            // handle is cleared so a later reset_time_tick starts fresh.
            if (_coroutine_time_tick != null)
            {
                StopCoroutine(_coroutine_time_tick);
                _coroutine_time_tick = null;
            }

            base.onClose();
        }

        public void on_click_btn_open_fanpage()
        {
            GlobalSound.Instance.PlayButtonClickSound();

            // Players not logged in with Facebook go into the guest-to-Facebook conversion instead
            // of the fan page, and the flag records that the fan page started it.
            if (BootStrap.Instance.lastLoginType != BelraTia.users.account.LOGIN_TYPE.LOGIN_TYPE_FACEBOOK)
            {
                GlobalInstance.Instance.data._guest_to_facebook_transform_by_visit_fanpage = true;

                Networker.Instance.guest_to_facebook_transform();
            }
            else
            {
                // The payload delegate builds a JSON object holding the user number; the fan page
                // then opens through Application.OpenURL.
                TrackingManager.Instance.track(TrackingManager.TRACKING_TYPES.FAN_PAGE_ENTRY, delegate()
                {
                    return "{\"usn\":\"" + GlobalInstance.Instance.data.mine._user_no + "\"}";
                });

                Application.OpenURL("https://fanpage.example/");
            }
        }

        public void on_click_btn_shop_bonus()
        {
            GlobalSound.Instance.PlayButtonClickSound();

            // Opens the shop with three zero arguments and a source tag, then closes this popup,
            // which also stops the tick.
            GlobalInstance.Instance.popupManager.Shop(0, 0, 0, "LoginReward/ShopBonus");

            onClose();
        }

        public void on_click_btn_collect()
        {
            // Blocks repeated taps while the request is in flight.
            _btn_collect.interactable = false;

            GlobalSound.Instance.PlayButtonClickSound();

            // Captured so the callbacks can check whether this popup was destroyed while waiting
            // for the server.
            var _game_object = gameObject;

            // Requests the step after last_step_id, cast to byte; with last_step_id 2 the request
            // is for step 3.
            Networker.Instance._lobby_worker.login_reward_payout_request(
                (byte)(ContentsManager.Instance.login_reward.last_step_id + 1),
                delegate(protocol.frontend.lobby.login_reward_payout_response pk)
                {
                    // Each gain stays zero unless the response shows a higher total than the local
                    // one.
                    ulong add_coin = 0;
                    ulong add_diamond = 0;

                    uint add_bingo_ball = 0;
                    uint add_festival_ticket = 0;
                    uint add_gallery_finger = 0;

                    // Stays -1 unless the collected step carries bingo, festival or gallery items;
                    // its value picks which result popup is created.
                    int lucky_box_index = -1;

                    // A null response re-enables the button only if this popup still exists, and
                    // leaves all local balances untouched.
                    if (pk == null)
                    {
                        if (!protocol.frontend.helper.is_destroyed(_game_object))
                        {
                            _btn_collect.interactable = true;
                        }

                        return;
                    }
                    else
                    {
                        // The gain is the server's current total minus the local total, so server
                        // 1,500 against local 1,000 gives 500. The greater-than check keeps the
                        // unsigned subtraction from wrapping when the server value is lower.
                        if (pk._current_coin > GlobalInstance.Instance.data.mine._cash)
                        {
                            add_coin = (pk._current_coin - GlobalInstance.Instance.data.mine._cash);
                        }

                        if (pk._current_diamond > GlobalInstance.Instance.data.mine._diamond)
                        {
                            add_diamond = (pk._current_diamond - GlobalInstance.Instance.data.mine._diamond);
                        }

                        // last_step_id is the zero-based index of the step being collected,
                        // matching the step id sent in the request.
                        var reward_info = ContentsManager.Instance.login_reward.list_reward_info[ContentsManager.Instance.login_reward.last_step_id];

                        if (reward_info._gallery_finger_count + reward_info._festival_ticket_count + reward_info._bingo_ball_count > 0)
                        {
                            // Each item kind counts only when its content is unlocked; a locked
                            // kind stays at zero even if the server total rose.
                            if (ContentsManager.Instance.is_contents_unlock(ContentsManager.contents_index._vegas_bingo_))
                            {
                                if (pk._current_bingo_ball > BingoManager.Instance.ball_count)
                                {
                                    add_bingo_ball = pk._current_bingo_ball - BingoManager.Instance.ball_count;
                                }
                            }

                            if (ContentsManager.Instance.is_contents_unlock(ContentsManager.contents_index._vegas_festival_))
                            {
                                if (pk._current_festival_ticket > FestivalManager.Instance.ticket_count)
                                {
                                    add_festival_ticket = pk._current_festival_ticket - FestivalManager.Instance.ticket_count;
                                }
                            }

                            if (ContentsManager.Instance.is_contents_unlock(ContentsManager.contents_index._vegas_gallery_))
                            {
                                if (pk._current_gallery_finger > ContentsManager.Instance.gallery.finger_count)
                                {
                                    add_gallery_finger = pk._current_gallery_finger - ContentsManager.Instance.gallery.finger_count;
                                }
                            }

                            // Lucky box index: the ladder is split into two halves of Count / 2
                            // steps, and the index is the half holding the step being collected.
                            // With 6 steps, half_size is 3: steps 1 to 3 give index 0 and steps 4 to 6
                            // give index 1. It stays -1 when the reward has no bingo, festival or
                            // gallery items, and then the plain result popup is used.
                            var half_size = ContentsManager.Instance.login_reward.list_reward_info.Count / 2;
                            // i is the upper step bound of half j, and each pass moves both to the
                            // next half.
                            var i = half_size;
                            var j = 0;

                            while (i <= ContentsManager.Instance.login_reward.list_reward_info.Count)
                            {
                                if (ContentsManager.Instance.login_reward.last_step_id + 1 <= i)
                                {
                                    lucky_box_index = j;
                                    break;
                                }

                                i += half_size;
                                ++j;
                            }
                        }
                    }

                    // This branch runs when the check reports the popup gone. The step advance and
                    // the result popup still happen, but no row or button of this popup is
                    // touched.
                    if (protocol.frontend.helper.is_destroyed(_game_object))
                    {
                        // Updates the shared login reward state for the payout before any result
                        // popup is built.
                        ContentsManager.Instance.login_reward.update_by_payout();

                        if (lucky_box_index == -1)
                        {
                            var pop_result = (PopLoginRewardResult)GlobalInstance.Instance.popupManager.CreatePopup("dl_lobby_common_01/LoginRewardResult");

                            if (pop_result != null)
                            {
                                pop_result.setup_and_show(pk);
                            }
                            else
                            {
                                // Fallback when the result popup fails to load, in which case the
                                // balances are applied locally. Coin and diamond form an else-if,
                                // so with both above zero only the coin gain is added.
                                if (add_coin > 0)
                                {
                                    IAPManager.Instance.load_balance_ui_eff(GlobalInstance.Instance.data.mine._cash, add_coin, SCENE_POSITION.LOBBY, string.Empty);

                                    GlobalInstance.Instance.data.mine._cash += add_coin;
                                    GlobalInstance.Instance.data.mine._show_cash += add_coin;
                                }
                                else if (add_diamond > 0)
                                {
                                    // _show_cash is synced to _cash before the diamond gain is
                                    // added.
                                    GlobalInstance.Instance.data.mine._show_cash = GlobalInstance.Instance.data.mine._cash;
                                    GlobalInstance.Instance.data.mine._diamond += add_diamond;
                                }

                                if (add_coin > 0 || add_diamond > 0)
                                {
                                    // The top menu is refreshed only when the lobby manager is the
                                    // current scene manager.
                                    if (BootStrap.Instance.currentManager is SlotsLobbyManager)
                                    {
                                        ((SlotsLobbyManager)BootStrap.Instance.currentManager).UpdateTopMenu(GlobalInstance.Instance.data.mine._show_cash);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The lucky box popup receives the half index and every computed gain.
                            var pop_result = (PopLoginRewardLBResult)GlobalInstance.Instance.popupManager.CreatePopup("dl_lobby_common_01/LoginRewardResultLB");

                            if (pop_result != null)
                            {
                                pop_result.setup_and_show(lucky_box_index, add_coin, add_diamond, add_bingo_ball, add_festival_ticket, add_gallery_finger);
                            }
                            else
                            {
                                if (add_coin > 0)
                                {
                                    IAPManager.Instance.load_balance_ui_eff(GlobalInstance.Instance.data.mine._cash, add_coin, SCENE_POSITION.LOBBY, string.Empty);

                                    GlobalInstance.Instance.data.mine._cash += add_coin;
                                    GlobalInstance.Instance.data.mine._show_cash += add_coin;
                                }
                                else if (add_diamond > 0)
                                {
                                    GlobalInstance.Instance.data.mine._show_cash = GlobalInstance.Instance.data.mine._cash;
                                    GlobalInstance.Instance.data.mine._diamond += add_diamond;
                                }

                                if (add_coin > 0 || add_diamond > 0)
                                {
                                    if (BootStrap.Instance.currentManager is SlotsLobbyManager)
                                    {
                                        ((SlotsLobbyManager)BootStrap.Instance.currentManager).UpdateTopMenu(GlobalInstance.Instance.data.mine._show_cash);
                                    }
                                }

                                // Only one item kind is added, checked in the order gallery,
                                // festival, bingo.
                                if (add_gallery_finger > 0)
                                {
                                    ContentsManager.Instance.gallery.finger_count += add_gallery_finger;
                                }
                                else if (add_festival_ticket > 0)
                                {
                                    FestivalManager.Instance.ticket_count += add_festival_ticket;
                                }
                                else if (add_bingo_ball > 0)
                                {
                                    BingoManager.Instance.ball_count += add_bingo_ball;
                                }

                                // The seasonal buttons are reset when any item gain is above zero.
                                if (add_gallery_finger > 0 || add_festival_ticket > 0 || add_bingo_ball > 0)
                                {
                                    if (BootStrap.Instance.currentManager is SlotsLobbyManager)
                                    {
                                        ((SlotsLobbyManager)BootStrap.Instance.currentManager).reset_seasonal_buttons();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Logs the gains computed from the response.
                        Debug.LogWarning(
                            "on_login_reward_payout_response payout : " +
                            "lucky box index : " + lucky_box_index + " " +
                            "coin : " + add_coin + " " +
                            "dia : " + add_diamond + " " +
                            "bingo ball : " + add_bingo_ball + " " +
                            "festival ticket : " + add_festival_ticket + " " +
                            "gallery finger : "+ add_gallery_finger);

                        // Advances the shared state first; the row updates below read last_step_id
                        // after this call.
                        ContentsManager.Instance.login_reward.update_by_payout();

                        if (lucky_box_index == -1)
                        {
                            var pop_result = (PopLoginRewardResult)GlobalInstance.Instance.popupManager.CreatePopup("dl_lobby_common_01/LoginRewardResult");

                            if (pop_result != null)
                            {
                                // The close callback checks whether this popup still exists
                                // before touching its children.
                                pop_result.SetOnClose(delegate(int closing_option)
                                {
                                    if (protocol.frontend.helper.is_destroyed(_game_object))
                                    {
                                        return;
                                    }

                                    // Marks the row at last_step_id - 1 as received and, if a
                                    // later row exists, sets it waiting; the bound check stops at
                                    // the last row when last_step_id equals childCount.
                                    _trs_reward_item_root.GetChild(ContentsManager.Instance.login_reward.last_step_id - 1).GetComponent<LoginRewardData>().received();

                                    if (ContentsManager.Instance.login_reward.last_step_id < _trs_reward_item_root.childCount)
                                    {
                                        _trs_reward_item_root.GetChild(ContentsManager.Instance.login_reward.last_step_id).GetComponent<LoginRewardData>().wait_for_activate();
                                    }

                                    // Restarts the tick so the next step's countdown is recomputed
                                    // from the updated state.
                                    reset_time_tick();

                                    // The button becomes usable again only after the result popup
                                    // is closed.
                                    _btn_collect.interactable = true;
                                });

                                pop_result.setup_and_show(pk);

                                // Returns so the direct row update further down runs only when the
                                // result popup could not be created.
                                return;
                            }
                        }
                        else
                        {
                            var pop_result = (PopLoginRewardLBResult)GlobalInstance.Instance.popupManager.CreatePopup("dl_lobby_common_01/LoginRewardResultLB");

                            if (pop_result != null)
                            {
                                // Same close handling as for the plain result popup.
                                pop_result.SetOnClose(delegate(int closing_option)
                                {
                                    if (protocol.frontend.helper.is_destroyed(_game_object))
                                    {
                                        return;
                                    }

                                    _trs_reward_item_root.GetChild(ContentsManager.Instance.login_reward.last_step_id - 1).GetComponent<LoginRewardData>().received();

                                    if (ContentsManager.Instance.login_reward.last_step_id < _trs_reward_item_root.childCount)
                                    {
                                        _trs_reward_item_root.GetChild(ContentsManager.Instance.login_reward.last_step_id).GetComponent<LoginRewardData>().wait_for_activate();
                                    }

                                    reset_time_tick();

                                    _btn_collect.interactable = true;
                                });

                                pop_result.setup_and_show(lucky_box_index, add_coin, add_diamond, add_bingo_ball, add_festival_ticket, add_gallery_finger);

                                return;
                            }
                        }

                        // Reached only if the result popup failed to load: the rows and the tick
                        // are updated at once, and the gains are not added to the local balances
                        // here.
                        _trs_reward_item_root.GetChild(ContentsManager.Instance.login_reward.last_step_id - 1).GetComponent<LoginRewardData>().received();

                        if (ContentsManager.Instance.login_reward.last_step_id < _trs_reward_item_root.childCount)
                        {
                            _trs_reward_item_root.GetChild(ContentsManager.Instance.login_reward.last_step_id).GetComponent<LoginRewardData>().wait_for_activate();
                        }

                        reset_time_tick();

                        _btn_collect.interactable = true;
                    }
                }
            );
        }

        public void on_click_btn_reset()
        {
            // Does nothing, not even the click sound, while no rewarded video is loaded.
            if (!AdvertisementManager.Instance.is_loaded_rewarded_video())
            {
                return;
            }

            GlobalSound.Instance.PlayButtonClickSound();

            var _game_object = gameObject;

            AdvertisementManager.Instance.show_rewarded_video(
                StringPack.Instance.STRING_REWARDED_LOGIN_REWARD_VIDEO,
                delegate(bool is_received_reward)
                {
                    // Acts only when the video reports a granted reward and this popup still
                    // exists.
                    if (is_received_reward)
                    {
                        if (protocol.frontend.helper.is_destroyed(_game_object))
                        {
                            return;
                        }

                        GlobalInstance.Instance.popupManager.ShowSystemLoading(false);

                        // Sends a fixed first argument with a JSON array of the level and coin
                        // balance. On a null response or a destroyed popup the loading indicator
                        // is hidden; on success it stays up, and reset_view is what hides it here.
                        Networker.Instance._lobby_worker.user_rewarded_video_pay_set_request(
                            10,
                            "[{\"userLevel\":" + GlobalInstance.Instance.data.mine._level + ",\"balance\":" + GlobalInstance.Instance.data.mine._cash + "}]",
                            delegate(protocol.frontend.lobby.user_rewarded_video_pay_set_response pk_)
                            {
                                if (pk_ == null || protocol.frontend.helper.is_destroyed(_game_object))
                                {
                                    GlobalInstance.Instance.popupManager.HideSystemLoading();
                                    return;
                                }

                                Networker.Instance._lobby_worker.login_reward_info_request();
                            }
                        );
                    }
                }
            );
        }

        public void reset_view()
        {
            // Hides the system loading indicator, which the rewarded-video path leaves up on
            // success.
            GlobalInstance.Instance.popupManager.HideSystemLoading();

            // Removes old rows from the end; because Destroy is deferred, childCount does not
            // change during this loop.
            for (int i = _trs_reward_item_root.childCount - 1; i >= 0; i--)
            {
                Destroy(_trs_reward_item_root.GetChild(i).gameObject);
            }

            // Builds six rows with step numbers 1 through 6, so a row's child index is its step
            // minus one.
            for (byte i = 1; i < 7; i++)
            {
                GameObject _obj = PackedPrefabManager.LoadGameObject("dl_lobby_common_01/LoginRewardData", false);

                if (_obj != null)
                {
                    // A loaded object without LoginRewardData is destroyed at once and no row is
                    // added, which leaves fewer than six children.
                    LoginRewardData LRD = _obj.GetComponent<LoginRewardData>();

                    if (LRD != null)
                    {
                        // Re-parents the row, then resets its scale and position so its layout
                        // comes from the root.
                        LRD.transform.SetParent(_trs_reward_item_root);
                        LRD.transform.localScale = Vector3.one;
                        LRD.transform.localPosition = Vector3.zero;

                        _obj.SetActive(true);

                        LRD.reset(i);
                    }
                    else
                    {
                        DestroyImmediate(_obj);
                    }
                }
            }

            // Starts the countdown once the fresh rows are in place.
            reset_time_tick();
        }

        public void reset_time_tick()
        {
            // Stops any running tick so only one coroutine updates the texts.
            if (_coroutine_time_tick != null)
            {
                StopCoroutine(_coroutine_time_tick);
            }

            // Started by method name; the returned handle is kept so it can be stopped later.
            _coroutine_time_tick = StartCoroutine("time_tick");
        }

        /// <summary>
        /// Reads all times once on entry, then counts the locals down by one each second instead of
        /// reading the clock again; a restart through reset_time_tick rereads them.
        /// </summary>
        IEnumerator time_tick()
        {
            WaitForSeconds wait_a_sec = new WaitForSeconds(1.0f);

            ulong now = Core.Instance.timestamp();

            ulong shop_bonus_cooldown = GlobalInstance.Instance.data._free_bonus_info_notify._body._shop_bonus_available_time;

            bool is_available_login_reward = false;

            ulong login_reward_cooldown = 0;

            string cooldown_form = "{0:00}:{1:00}";
            string cooldown_form_with_hours = "{0:00}:{1:00}:{2:00}";

            // shop_bonus_available_time is treated as an absolute timestamp. While it is still
            // ahead it becomes the remaining seconds, otherwise zero.
            if (now < shop_bonus_cooldown)
            {
                shop_bonus_cooldown -= now;

                _obj_shop_bonus_deactivated.SetActive(true);
            }
            else
            {
                shop_bonus_cooldown = 0;

                _obj_shop_bonus_deactivated.SetActive(false);
            }

            if (!ContentsManager.Instance.login_reward.is_loaded_data)
            {
                Debug.LogWarning("time tick : disabled login reward");
            }
            else
            {
                Debug.LogWarning("time tick : available login reward : " + ContentsManager.Instance.login_reward.last_step_id + " / " + ContentsManager.Instance.login_reward.list_reward_info.Count);

                // A step is collectable while last_step_id is below the ladder size; with six
                // steps, last_step_id 6 means the ladder is finished.
                is_available_login_reward = ContentsManager.Instance.login_reward.last_step_id < ContentsManager.Instance.login_reward.list_reward_info.Count;
            }

            if (is_available_login_reward)
            {
                _obj_reset.SetActive(false);
                _obj_waiting.SetActive(false);

                // The next step unlocks at last_process_time plus that step's cooldown. With
                // last_process_time 1000 and cooldown 600 it unlocks at 1600, so at now 1300 there
                // are 300 seconds left.
                login_reward_cooldown = ContentsManager.Instance.login_reward.last_process_time + ContentsManager.Instance.login_reward.list_reward_info[ContentsManager.Instance.login_reward.last_step_id]._cooldown;

                _obj_cooldown.SetActive(true);
                _obj_watch_video.SetActive(false);

                if (now < login_reward_cooldown)
                {
                    login_reward_cooldown -= now;

                    // While cooling down the collect button is hidden; once ready it is shown and
                    // the countdown text shows the waiting string.
                    _btn_collect.gameObject.SetActive(false);
                }
                else
                {
                    login_reward_cooldown = 0;

                    _txt_cooldown.text = StringPack.Instance.STRING_WAITING;

                    _btn_collect.gameObject.SetActive(true);
                }
            }
            else
            {
                _obj_cooldown.SetActive(false);

                // After the ladder is finished, the countdown runs to get_today() plus 86400
                // seconds.
                login_reward_cooldown = protocol.frontend.helper.get_today() + 86400 - now;

                _btn_collect.gameObject.SetActive(false);

                // The reset view needs both loaded data and a loaded rewarded video; otherwise the
                // waiting view shows.
                if (ContentsManager.Instance.login_reward.is_loaded_data && AdvertisementManager.Instance.is_loaded_rewarded_video())
                {
                    _obj_reset.SetActive(true);
                    _obj_waiting.SetActive(false);
                    _obj_watch_video.SetActive(true);
                }
                else
                {
                    _obj_reset.SetActive(false);
                    _obj_waiting.SetActive(true);
                    _obj_watch_video.SetActive(false);
                }
            }

            // Refreshes the bottom bar's free bonus count when that UI object is found by its
            // path.
            var obj_bottom_ui = GameObject.Find("SlotsLobbyUI01/notch_resizer/BottomUIPos/BottomUI");

            if (obj_bottom_ui != null)
            {
                obj_bottom_ui.GetComponent<BottomUI>().UpdateFreeBonusCount();
            }

            while (true)
            {
                // At zero the deactivated overlay is hidden once. While counting, the text shows
                // mm:ss under an hour and hh:mm:ss from an hour up, so 3725 seconds reads
                // 01:02:05.
                if (shop_bonus_cooldown == 0)
                {
                    if (_obj_shop_bonus_deactivated.activeSelf)
                    {
                        _obj_shop_bonus_deactivated.SetActive(false);
                    }
                }
                else
                {
                    if (shop_bonus_cooldown < 3600)
                    {
                        _txt_shop_bonus_cooldown.text = string.Format(cooldown_form, shop_bonus_cooldown / 60, shop_bonus_cooldown % 60);
                    }
                    else
                    {
                        _txt_shop_bonus_cooldown.text = string.Format(cooldown_form_with_hours, shop_bonus_cooldown / 3600, (shop_bonus_cooldown % 3600) / 60, shop_bonus_cooldown % 60);
                    }
                }

                if (is_available_login_reward)
                {
                    // When the countdown reaches zero while the collect button is still hidden,
                    // the next row is activated, reset_time_tick is scheduled in two seconds and
                    // this coroutine ends. Clearing the handle first keeps that later call from
                    // stopping a finished coroutine.
                    if (login_reward_cooldown == 0)
                    {
                        if (!_btn_collect.gameObject.activeSelf)
                        {
                            _trs_reward_item_root.GetChild(ContentsManager.Instance.login_reward.last_step_id).GetComponent<LoginRewardData>().activated();

                            Invoke("reset_time_tick", 2.0f);

                            _coroutine_time_tick = null;

                            break;
                        }
                    }
                    else
                    {
                        // The step countdown uses minutes and seconds only, so 4000 seconds reads
                        // 66:40.
                        _txt_cooldown.text = string.Format(cooldown_form, login_reward_cooldown / 60, login_reward_cooldown % 60);
                    }
                }
                else
                {
                    if (login_reward_cooldown < 3600)
                    {
                        _txt_reset_cooldown.text = string.Format(cooldown_form, login_reward_cooldown / 60, login_reward_cooldown % 60);
                    }
                    else
                    {
                        _txt_reset_cooldown.text = string.Format(cooldown_form_with_hours, login_reward_cooldown / 3600, (login_reward_cooldown % 3600) / 60, login_reward_cooldown % 60);
                    }

                    // The waiting view mirrors the reset countdown text.
                    _txt_waiting_cooldown.text = _txt_reset_cooldown.text;

                    if (_obj_waiting.activeSelf)
                    {
                        // Every 30 counted seconds the waiting view rechecks for a rewarded video
                        // and switches to the reset view once one is loaded.
                        if (ContentsManager.Instance.login_reward.is_loaded_data && login_reward_cooldown % 30 == 0 && AdvertisementManager.Instance.is_loaded_rewarded_video())
                        {
                            _obj_reset.SetActive(true);
                            _obj_waiting.SetActive(false);
                            _obj_watch_video.SetActive(true);
                        }
                    }
                }

                yield return wait_a_sec;

                // Both counters stop at zero so the unsigned values never wrap.
                if (shop_bonus_cooldown > 0)
                {
                    --shop_bonus_cooldown;
                }

                if (login_reward_cooldown > 0)
                {
                    --login_reward_cooldown;
                }
            }
        }
    }
}
