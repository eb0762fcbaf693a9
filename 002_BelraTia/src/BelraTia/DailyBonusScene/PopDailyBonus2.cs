using UnityEngine;
using UnityEngine.UI;

using core.foundation;
using BelraTia.UI.Popup;

namespace BelraTia.DailyBonusScene
{
    /// <summary>
    /// The daily bonus: one cell per day of the login streak, today's highlighted. Collecting pays
    /// today's bonus; closing goes on to the lobby.
    /// </summary>
    public class PopDailyBonus2 : PopupBase
    {
        [SerializeField] private DailyBonusBottomDay[] _arr_days;
        [SerializeField] private Button _btn_collect;

        /// <summary>
        /// The streak day reached is the index of today's cell.
        /// </summary>
        public void OpenDailyPop()
        {
            byte streak_day = CSingleton<GlobalInstance>.Instance.data._free_bonus_info_notify._body._daily_diamond_bonus_days;

            for (int i = 0; i < _arr_days.Length; i++)
            {
                _arr_days[i].SetBottomDiamondUI(streak_day, i);
                _arr_days[i].SetToday();
            }
        }

        /// <summary>
        /// The server pays the bonus of the streak day; today's cell plays its win and the popup
        /// closes after it. A failed request leaves the popup to be closed or collected again.
        /// </summary>
        public void on_click_btn_collect()
        {
            _btn_collect.interactable = false;

            var _game_object = gameObject;

            Networker.Instance._lobby_worker.daily_diamond_bonus_request(delegate(protocol.frontend.lobby.daily_diamond_bonus_response pk)
            {
                if (pk == null)
                {
                    if (!protocol.frontend.helper.is_destroyed(_game_object))
                    {
                        _btn_collect.interactable = true;
                    }

                    return;
                }

                var data = CSingleton<GlobalInstance>.Instance.data;
                var notify = data._free_bonus_info_notify;
                byte streak_day = notify._body._daily_diamond_bonus_days;

                data.mine._cash = data.mine._show_cash = pk._current_coin;
                notify._body._daily_diamond_bonus_days = pk._daily_diamond_bonus_days;
                notify._body._daily_diamond_bonus_modify_time = pk._daily_diamond_bonus_modify_time;

                if (!protocol.frontend.helper.is_destroyed(_game_object))
                {
                    _arr_days[streak_day].SetActiveDiamond(0, notify._option["daily_diamond_bonus"]["days_add_percent"][streak_day].AsInt);
                    _arr_days[streak_day].set_win_ani();

                    Invoke("OnClickBtnClose", 1.0f);
                }
            });
        }

        protected override void onClose()
        {
            base.onClose();

            if (BootStrap.Instance.currentManager is DailyBonusManager)
            {
                ((DailyBonusManager)BootStrap.Instance.currentManager).move_to_slots_lobby();
            }
        }
    }
}
