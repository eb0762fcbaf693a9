/*
 * Shows a VIP grade-up popup. show_middle_image picks the starting tier from the grade and the
 * promoted flag, fills the gauge from the previous VIP exp, and queues the current and next card
 * images from the CDN; the popup shows itself once those images finish loading. event_set_win_ani
 * then runs the gauge from the previous exp toward the current exp. Each time a tier fills, it
 * plays the grade-up animation, advances _n_current_show_diamond_index and restarts the gauge.
 * Every helper reads that index, so set_promoted must be set before show_middle_image, and the
 * index moves while the animation runs.
 */
namespace BelraTia.Common
{
    using UnityEngine;
    using UnityEngine.UI;

    using BelraTia.UI.Popup;
    using BelraTia.UI.Text;

    using core.foundation;

    public class PopVipGradeUp : PopupBase 
    {
        [SerializeField] private RawImage _img_card;
        [SerializeField] private RawImage _img_next_card;
        [SerializeField] private RawImage _img_card_shader;
        [SerializeField] private RawImage _img_next_card_shader;
        [SerializeField] private TextExt _txt_info;
        [SerializeField] private TextExt _txt_gages_point;
        [SerializeField] private Image _img_gage_percent;
        [SerializeField] private Animator _ani_middle_win_card;

        [SerializeField] private GameObject[] _arr_go_now_diamond;
        [SerializeField] private GameObject[] _arr_go_now_diamond_text;
        [SerializeField] private GameObject[] _arr_go_next_diamond;
        [SerializeField] private GameObject[] _arr_go_next_diamond_text;

        [SerializeField] private GameObject _go_btn_ok;

        /// <summary>
        /// Read only by show_middle_image, where true shifts both card indices down by one, so it
        /// has to be set before that call.
        /// </summary>
        private bool _is_promoted = false;
        private WaitForSeconds _wfs_0_05f;
        /// <summary>
        /// Zero-based tier that the gauge, text and diamonds currently describe. The helpers treat
        /// 0 as the first tier, whose range starts at zero, and 6 as the last, which has no gauge
        /// range. event_vip_level_up raises it during the animation.
        /// </summary>
        private int _n_current_show_diamond_index = 0;

        public bool set_promoted
        {
            set
            {
                _is_promoted = value;
            }
        }

        /// <summary>
        /// The OK button stays hidden and the animator off until event_set_win_ani turns them on.
        /// Example: grade 3 not promoted gives index 2 and next card index 3; promoted gives index
        /// 1 and next card index 2, so the next card is always one past the current one.
        /// </summary>
        public void show_middle_image(int n_grade_)
        {
            _go_btn_ok.SetActive(false);
            _ani_middle_win_card.enabled = false;

            string str_url = string.Empty;
            _n_current_show_diamond_index = 0;

            if (_is_promoted == false) 
            {
                _n_current_show_diamond_index = n_grade_ -1;
            }
            else 
            {
                _n_current_show_diamond_index = n_grade_ - 2;
            }

            str_url = string.Format("{0}/tex/shop2/CongratulationsCard{1}.png", GlobalDefine.cdnURL, CSingleton<StringPack>.Instance.STRING_VIP_GRADE[_n_current_show_diamond_index]);

            _txt_info.text = string.Format(CSingleton<StringPack>.Instance.STRING_VIP_GRADE_UP_MESSAGE, CSingleton<StringPack>.Instance.STRING_VIP_GRADE[_n_current_show_diamond_index]);

            // Both gauge helpers read the previous exp here, so the popup opens with the bar where
            // it stood before the gain.
            show_init_vip_exp_string(_n_current_show_diamond_index);
            show_init_vip_exp_percent(_n_current_show_diamond_index);

            vip_info_update();

            cache_image(str_url, _img_card);

            // Index 6 has no tier after it, so no next card is loaded for it.
            if (_n_current_show_diamond_index <= 5) 
            {
                int n_idx = 0;

                if (_is_promoted == false) 
                {
                    n_idx = n_grade_;
                }
                else 
                {
                    n_idx = n_grade_ - 1;
                }

                string str_card_url = string.Format("{0}/tex/shop2/CongratulationsCard{1}.png", GlobalDefine.cdnURL, CSingleton<StringPack>.Instance.STRING_VIP_GRADE[n_idx]);
                cache_image(str_card_url, _img_next_card);
            }

            // Loading runs in the base popup. on_applied_cache_image and on_finish_cache_image
            // below are its hooks, and the second one shows the popup.
            start_cache_image();
        }

        /// <summary>
        /// Each loaded card texture is clamped and filtered bilinearly, then shared with its shader
        /// overlay image, whose color is set to opaque white.
        /// </summary>
        protected override void on_applied_cache_image()
        {
            if (_img_card.texture != null)
            {
                _img_card.texture.wrapMode = TextureWrapMode.Clamp;
                _img_card.texture.filterMode = FilterMode.Bilinear;

                _img_card_shader.texture = _img_card.texture;
                _img_card_shader.color = Color.white;
            }
            
            if (_img_next_card.texture != null)
            {
                _img_next_card.texture.wrapMode = TextureWrapMode.Clamp;
                _img_next_card.texture.filterMode = FilterMode.Bilinear;

                _img_next_card_shader.texture = _img_next_card.texture;
                _img_next_card_shader.color = Color.white;
            }
        }

        protected override void on_finish_cache_image()
        {
            Show();
        }

        /// <summary>
        /// Textures are dropped before the base close so the previous cards are not carried into
        /// the next opening; on_init also makes the main card fully transparent.
        /// </summary>
        public override void OnClickBtnClose()
        {
            _img_card.texture = null;
            _img_card_shader.texture = null;

            _img_next_card.texture = null;
            _img_next_card_shader.texture = null;

            on_init();

            base.OnClickBtnClose();
        }

        /// <summary>
        /// Opens the VIP info popup on top of this one; its setup starts that popup's image loading
        /// and server request.
        /// </summary>
        public void click_vip_grade_info()
        {
            PopVipInfo pop_vip_info = (PopVipInfo)CSingleton<GlobalInstance>.Instance.popupManager.CreatePopup("dl_common_01/VIP");
            pop_vip_info.setup();
        }

        public void on_init()
        {
            _img_card.texture = null;
            _img_card.color = Color.clear;
        }

        /// <summary>
        /// Enables the card animator, waits 0.5 s, then runs the gauge for about 2.1 s of frame
        /// time. f_time_percent is f_time held at 2 at most, and the 0.5 factor turns that
        /// into a share of the exp gain. Example: prev 1000, current 3000, f_time 1.0 shows 1000 +
        /// 2000 * 1 * 0.5 = 2000.
        /// </summary>
        public System.Collections.IEnumerator event_set_win_ani() 
        {
            // card grade up animation
            _ani_middle_win_card.enabled = true;
            yield return new WaitForSeconds(0.5f);

            // The subtraction is unsigned, so the current exp must not be below the previous exp.
            ulong n_increase_exp = CSingleton<GlobalInstance>.Instance.data.mine.get_vip_exp - CSingleton<GlobalInstance>.Instance.data.mine.get_prev_vip_exp;
            float f_gage_percent = 0f;
            float f_time = 0;
            float f_time_percent = 0;

            // f_time advances by only one frame per pass. The two seconds spent in each level-up
            // therefore do not count against the 2.1 s of gauge time.
            while (f_time <= 2.1f) 
            {
                if (f_time >= 2f) 
                {
                    f_time_percent = 2f;
                }
                else 
                {
                    f_time_percent = f_time;
                }

                // After a level-up, the same interpolated exp is measured against the next tier,
                // so a gain that spans several tiers fills the bar several times.
                f_gage_percent = show_vip_exp_string(CSingleton<GlobalInstance>.Instance.data.mine.get_prev_vip_exp + (ulong)(((float)n_increase_exp * f_time_percent) * 0.5f));
                show_vip_exp_percent(f_gage_percent);
                f_time += Time.deltaTime;
                yield return null;

                // The check comes after the frame yield, so the full bar is drawn for one frame
                // before the level-up. At index 6 no level-up runs, and the loop simply runs out.
                if (f_gage_percent >= 1f && _n_current_show_diamond_index < 6) 
                {
                    yield return event_vip_level_up();
                }
            }

            // The end value is taken from the real current exp, so float rounding in the
            // interpolation does not leave the gauge short.
            f_gage_percent = show_vip_exp_string(CSingleton<GlobalInstance>.Instance.data.mine.get_vip_exp);

            show_vip_exp_percent(f_gage_percent);

            _go_btn_ok.SetActive(true);
        }

        /// <summary>
        /// Callers pass _n_current_show_diamond_index, so the parameter and the field hold the same
        /// value here. A tier's range runs from the previous tier's end point to its own end point.
        /// Example: end points 1000 and 3000 with a previous exp of 1500 at index 1 show 500 /
        /// 2000.
        /// </summary>
        private void show_init_vip_exp_string(int n_show_diamond_index_) 
        {
            if (_n_current_show_diamond_index == 0)
            {
                _txt_gages_point.text = string.Format("{0} / {1}",
                    CSingleton<GlobalInstance>.Instance.data.mine.get_prev_vip_exp,
                    CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[_n_current_show_diamond_index]._n_end_point);
            }
            else if (n_show_diamond_index_ != 6)
            {
                ulong result_exp = CSingleton<GlobalInstance>.Instance.data.mine.get_prev_vip_exp - CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[n_show_diamond_index_ - 1]._n_end_point;
                ulong max_exp = CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[_n_current_show_diamond_index]._n_end_point - CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[n_show_diamond_index_ - 1]._n_end_point;

                _txt_gages_point.text = string.Format("{0} / {1}", result_exp, max_exp);
            }
            else if (n_show_diamond_index_ == 6) {
                _txt_gages_point.text = "0 / 0";
            } 
        }

        /// <summary>
        /// Returns the filled share of the current tier, from 0 to 1, and writes the matching text,
        /// capped at the tier size. Example: index 0 with end point 500 and 250 exp shows 250 / 500
        /// and returns 0.5; 600 exp shows 500 / 500 and returns 1.
        /// </summary>
        private float show_vip_exp_string(ulong l_current_show_vip_exp_) 
        {
            if (_n_current_show_diamond_index == 0)
            {
                _txt_gages_point.text = string.Format("{0} / {1}",
                    l_current_show_vip_exp_,
                    CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[_n_current_show_diamond_index]._n_end_point);

                if (l_current_show_vip_exp_ >= CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[_n_current_show_diamond_index]._n_end_point)
                {
                    _txt_gages_point.text = string.Format("{0} / {1}", CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[_n_current_show_diamond_index]._n_end_point, CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[_n_current_show_diamond_index]._n_end_point);
                    return 1f;
                }

                float f_percent = ((float)l_current_show_vip_exp_ / (float)CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[_n_current_show_diamond_index]._n_end_point);
                return f_percent;
            }
            else if (_n_current_show_diamond_index != 6) 
            {
                // Example: end points 1000 and 3000 at index 1 with 3500 exp give 2500, capped to
                // 2000, so the text reads 2000 / 2000 and the result is 1.
                ulong result_exp = l_current_show_vip_exp_ - CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[_n_current_show_diamond_index - 1]._n_end_point;
                ulong max_exp = CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[_n_current_show_diamond_index]._n_end_point - CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[_n_current_show_diamond_index - 1]._n_end_point;

                if (result_exp >= max_exp) {
                    result_exp = max_exp;
                }

                _txt_gages_point.text = string.Format("{0} / {1}", result_exp, max_exp);

                return (float)result_exp / (float)max_exp;
            }
            else 
            {
                // The last tier has no range, so the bar is reported as full.
                _txt_gages_point.text = string.Format("{0} / {1}", 0, 0);

                return 1f;
            }
        }

        /// <summary>
        /// Uses the same tier range as show_init_vip_exp_string but sets the fill; index 6 fills
        /// the bar completely.
        /// </summary>
        private void show_init_vip_exp_percent(int n_show_diamond_index_) 
        {
            if (n_show_diamond_index_ == 0)
            {
                _img_gage_percent.fillAmount = (float)CSingleton<GlobalInstance>.Instance.data.mine.get_prev_vip_exp / (float)CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[n_show_diamond_index_]._n_end_point;
            }
            else if (_n_current_show_diamond_index != 6)
            {
                ulong result_exp = CSingleton<GlobalInstance>.Instance.data.mine.get_prev_vip_exp - CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[n_show_diamond_index_ - 1]._n_end_point;
                ulong max_exp = CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[n_show_diamond_index_]._n_end_point - CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[n_show_diamond_index_ - 1]._n_end_point;

                _img_gage_percent.fillAmount = (float)result_exp / (float)max_exp;
            }
            else if (_n_current_show_diamond_index == 6) {
                _img_gage_percent.fillAmount = 1f;
            }
        }

        private void show_vip_exp_percent(float f_gage_percent_) 
        {
            _img_gage_percent.fillAmount = f_gage_percent_;
        }

        /// <summary>
        /// Plays the CardGradeUP state and advances the tier at once, so the next gauge update
        /// measures against the new tier. After one second the message and diamonds switch and the
        /// bar empties, then one more second passes before the gauge resumes.
        /// </summary>
        private System.Collections.IEnumerator event_vip_level_up() 
        {
            _ani_middle_win_card.Play("CardGradeUP");
            
            _n_current_show_diamond_index = _n_current_show_diamond_index + 1;

            yield return new WaitForSeconds(1f);

            _txt_info.text = string.Format(CSingleton<StringPack>.Instance.STRING_VIP_GRADE_UP_MESSAGE, CSingleton<StringPack>.Instance.STRING_VIP_GRADE[_n_current_show_diamond_index]);
            vip_info_update();
            _img_gage_percent.fillAmount = 0f;
            
            yield return new WaitForSeconds(1f);
        }

        /// <summary>
        /// Hides every current and next diamond and its label, then shows the entries at the
        /// current tier; at index 6 all stay hidden. The label arrays are read with the same index,
        /// so they must be at least as long as the diamond arrays.
        /// </summary>
        public void vip_info_update() 
        {
            for (int i=0; i<_arr_go_now_diamond.Length; i++) {
                _arr_go_now_diamond[i].SetActive(false);
                _arr_go_now_diamond_text[i].SetActive(false);
            }
            
            for (int i=0; i<_arr_go_next_diamond.Length; i++) {
                _arr_go_next_diamond[i].SetActive(false);
                _arr_go_next_diamond_text[i].SetActive(false);
            }

            if (_n_current_show_diamond_index < 6) {
                _arr_go_now_diamond[_n_current_show_diamond_index].SetActive(true);
                _arr_go_now_diamond_text[_n_current_show_diamond_index].SetActive(true);

                _arr_go_next_diamond[_n_current_show_diamond_index].SetActive(true);
                _arr_go_next_diamond_text[_n_current_show_diamond_index].SetActive(true);
            }
        }
    }
}
