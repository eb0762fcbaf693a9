using UnityEngine;

using core.foundation;
using BelraTia.UI.Popup;

namespace BelraTia.DailyBonusScene
{
    /// <summary>
    /// The daily bonus: one cell per day of the login streak, today's highlighted. Closing it goes
    /// on to the lobby.
    /// </summary>
    public class PopDailyBonus2 : PopupBase
    {
        [SerializeField] private DailyBonusBottomDay[] _arr_days;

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
