/*
 * Drives one day cell of the daily diamond bonus row, which shows a default, today or active look.
 * SetBottomDiamondUI must run first: it resets the cell to the default look, records whether the
 * cell is today or a past day, and fills or hides the percent labels from the global free-bonus
 * options. SetToday then reads those flags to pick the look, SetActiveDiamond forces the active
 * look, and set_win_ani animates only while that look is shown.
 */
using BelraTia.UI.Text;
using UnityEngine;

namespace BelraTia.DailyBonusScene
{
    public class DailyBonusBottomDay : MonoBehaviour
    {
        [SerializeField]
        GameObject goDefault;
        [SerializeField]
        GameObject goActive;
        [SerializeField]
        GameObject goToday;

        [SerializeField]
        TextExt _txt_continuously_login_bonus_default;

        [SerializeField]
        ImageFont _txt_continuously_login_bonus_today;

        [SerializeField]
        TextExt _txt_continuously_login_bonus_active;

        [SerializeField]
        Animator _ani_mine;



        byte bFewDays;
        /// <summary>
        /// These flags are set only by SetBottomDiamondUI and read by SetToday; SetActiveDiamond
        /// clears isToday, and nothing here clears isPastDay.
        /// </summary>
        bool isToday = false;
        bool isPastDay = false;


        // for Diamond
        public void SetBottomDiamondUI(byte _bFewDays, int _nDayIndex)
        {
            bFewDays = _bFewDays;

            // goActive is null-checked at every use, while goToday and goDefault are used without
            // checks and must be assigned.
            if (goActive != null)
            {
                goActive.SetActive(false);
            }

            goToday.SetActive(false);
            goDefault.SetActive(true);

            // Example: with _bFewDays 3, index 3 is today and indices 0 to 2 are past days;
            // indices above 3 leave both flags false and keep the default look.
            if (_bFewDays == _nDayIndex)
            {
                isToday = true;
            }
            else if (_bFewDays > _nDayIndex)
            {
                isPastDay = true;
            }

            // The index must exist in the days_add_percent list of the notify options.
            int percent = core.foundation.CSingleton<GlobalInstance>.Instance.data._free_bonus_info_notify._option["daily_diamond_bonus"]["days_add_percent"][_nDayIndex].AsInt;


            // A percent of 10 puts the formatted plus-percent string on the default and active
            // labels and "10" on the today image font; zero or less hides all three labels.
            if (percent > 0)
            {
                _txt_continuously_login_bonus_default.text = string.Format(core.foundation.CSingleton<StringPack>.Instance.STRING_PLUS_PERCENT, percent);

                if (_txt_continuously_login_bonus_active != null)
                {
                    _txt_continuously_login_bonus_active.text = _txt_continuously_login_bonus_default.text;
                }

                _txt_continuously_login_bonus_today.SetString(percent.ToString());
            }
            else
            {
                _txt_continuously_login_bonus_default.gameObject.SetActive(false);

                if (_txt_continuously_login_bonus_active != null)
                {
                    _txt_continuously_login_bonus_active.gameObject.SetActive(false);
                }

                _txt_continuously_login_bonus_today.gameObject.SetActive(false);
            }
        }

        public void SetToday()
        {
            if (isToday)
            {
                goDefault.SetActive(false);
                goToday.SetActive(true);

                if (goActive != null)
                {
                    goActive.SetActive(false);
                }
            }
            else if (isPastDay)
            {
                goDefault.SetActive(false);
                goToday.SetActive(false);

                if (goActive != null)
                {
                    goActive.SetActive(true);
                }
            }
            else
            {
                goDefault.SetActive(true);
                goToday.SetActive(false);

                if (goActive != null)
                {
                    goActive.SetActive(false);
                }
            }
        }


        public void SetActiveDiamond(byte _bDiamondType, int _nBonusPercent)
        {
            goDefault.SetActive(false);
            goToday.SetActive(false);
            if (goActive != null)
            {
                goActive.SetActive(true);
            }

            isToday = false;
        }


        public void set_win_ani()
        {
            if (null != _ani_mine)
            {
                // Needs an assigned animator and the active look shown, as after SetActiveDiamond
                // or a past-day SetToday.
                if (null != goActive && true == goActive.activeSelf)
                {
                    _ani_mine.Play("ActiveWin");
                }
            }
        }
    }
}
