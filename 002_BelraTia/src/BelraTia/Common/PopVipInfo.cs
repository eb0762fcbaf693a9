/*
 * Shows the player's VIP details. setup loads the grade card and benefit table images from the
 * CDN, opens the benefit tab and asks the server for grade info in the background. When image
 * loading ends the popup shows. If the server reply has already arrived its data is applied at
 * once; otherwise a coroutine polls every half second under a non-blocking loader until data or a
 * failure is recorded. _user_grade_info and _is_request_failed are the state shared by the network
 * callback, onShow and that coroutine, and set_init turns the reply plus local exp data into the
 * gauge, markers, grade names and FAQ.
 */
namespace BelraTia.Common
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    using BelraTia.UI.Popup;
    using BelraTia.UI.Text;

    using core;
    using core.net.web;
    using core.foundation;

    using SimpleJSON;

    public class PopVipInfo : PopupBase
    {
        [SerializeField] private RawImage _img_grade_card;
        /// <summary>
        /// Shown only below grade 7, where a next tier exists.
        /// </summary>
        [SerializeField] private GameObject _go_grade_up;

        [SerializeField] private TextExt _txt_faq;

        [SerializeField] private GameObject[] _arr_go_now_vip;
        [SerializeField] private GameObject[] _arr_go_now_color;
        [SerializeField] private GameObject[] _arr_go_next_vip;
        [SerializeField] private GameObject[] _arr_go_next_color;
        [SerializeField] private TextExt _txt_gague_percent;
        [SerializeField] private Image _img_gague;

        private struct vip_data
        {
            public int n_magazine_bonus;
            public ulong l_daily_cash_back;
            public int n_user_grade_type;
            public string str_type_name;
            public int n_daily_wheel;
            public string str_daily_coupon;
        }

        /// <summary>
        /// One row per grade in the grade list: the highlight shown for the player's own grade and
        /// the label that receives the server's type name.
        /// </summary>
        [System.Serializable]
        private struct vip_data_obj
        {
            public GameObject go_select_active;
            public TextExt txt_grade;
        }

        private vip_data[] _arr_all_vip_data;
        [SerializeField] private vip_data_obj[] _arr_vip_obj;

        [SerializeField] private ScrollRect _scroll_vip_info_table;
        [SerializeField] private RawImage _img_vip_info_table;

        [SerializeField] private Toggle _benefit_btn;
        [SerializeField] private Toggle _faq_btn;

        /// <summary>
        /// Written by the request callback. While it is null, onShow falls back to polling.
        /// </summary>
        private JSONNode _user_grade_info = null;
        private bool _is_request_failed = false;

        /// <summary>
        /// Non-null only while the polling coroutine runs, so onClose can tell whether the loader
        /// is still up.
        /// </summary>
        private Coroutine _wait_api_response;

        [SerializeField] private GameObject _go_benefit;
        [SerializeField] private GameObject _go_faq;

        [SerializeField] private Transform _trs_vip_grade_info;
        [SerializeField] private Transform _trs_vip_info;

        public override void setup()
        {
            cache_image(
                string.Format("{0}/tex/shop2/{1}.png", GlobalDefine.cdnURL, get_card_color_name()),
                _img_grade_card
            );

            cache_image(
                string.Format("{0}/tex/shop2/vip_info_table.png", GlobalDefine.cdnURL),
                _img_vip_info_table
            );

            start_cache_image();

            // The benefit table is scrolled back to its left edge on every setup.
            _scroll_vip_info_table.horizontalNormalizedPosition = 0f;

            _benefit_btn.isOn = true;
            _faq_btn.isOn = false;
            click_benefit();

            // The player code is sent as a GET parameter and the request is retried twice. On
            // error only the failure is stored, and the polling coroutine ends on it.
            CSingleton<GlobalInstance>.Instance.mgas.Enq(
                MGAS.Element.Create()
                    .SetController("/GetUserGradeInfo")
                    .AddGetParam(CSingleton<GlobalInstance>.Instance.data.mine._playercode.ToString())
                    .SetRetryCount(2)
                    .SetCallback(delegate(Core.ERROR error, string res) {
                        if (error == Core.ERROR.SUCCESS)
                        {
                            // The body arrives as a quoted JSON string. The outer quotes are
                            // trimmed and its escapes undone, one level, before parsing, so values
                            // that hold escaped quotes keep them.
                            if (res.StartsWith("\""))
                            {
                                res = res.TrimStart(new char[]{'"'});
                            }
                            if (res.EndsWith("\""))
                            {
                                res = res.TrimEnd(new char[]{'"'});
                            }
                            res = System.Text.RegularExpressions.Regex.Unescape(res);

                            _user_grade_info = JSON.Parse(res);
                        }
                        else
                        {
                            _is_request_failed = true;
                        }
                    })
            );
        }

        protected override void on_applied_cache_image()
        {
            if (_img_grade_card != null && _img_grade_card.texture != null)
            {
                _img_grade_card.texture.wrapMode = TextureWrapMode.Clamp;
                _img_grade_card.texture.filterMode = FilterMode.Bilinear;
            }

            _img_vip_info_table.SetNativeSize();
        }

        protected override void on_finish_cache_image()
        {
            Show();
        }

        /// <summary>
        /// A reply that came back before the images finished is applied right away, with no loader.
        /// </summary>
        protected override void onShow()
        {
            base.onShow();

            if (_user_grade_info != null)
            {
                set_init(_user_grade_info);
            }
            else
            {
                CSingleton<GlobalInstance>.Instance.popupManager.ShowSystemLoadingWithNonBlocking();
                // StopCoroutine in onClose uses the handle returned here to stop the polling.
                _wait_api_response = StartCoroutine("wait_api_response");
            }
        }

        /// <summary>
        /// The loader is hidden here only while polling is still running. The coroutine hides it
        /// itself and clears the handle once data arrives or the request has failed.
        /// </summary>
        protected override void onClose()
        {
            if (_wait_api_response != null)
            {
                CSingleton<GlobalInstance>.Instance.popupManager.HideSystemLoading();
                StopCoroutine(_wait_api_response);
                _wait_api_response = null;
            }

            base.onClose();
        }

        /// <summary>
        /// Checks the two fields the request callback writes, every half second. It stops once
        /// either is set and then clears the handle.
        /// </summary>
        private IEnumerator wait_api_response()
        {
            WaitForSeconds wait_0_5_sec = new WaitForSeconds(0.5f);
            
            while (true)
            {
                if (_user_grade_info != null)
                {
                    set_init(_user_grade_info);
                    CSingleton<GlobalInstance>.Instance.popupManager.HideSystemLoading();
                    break;
                }
                // No data will come: the loader goes and the player is told.
                if (_is_request_failed)
                {
                    CSingleton<GlobalInstance>.Instance.popupManager.HideSystemLoading();
                    CSingleton<GlobalInstance>.Instance.popupManager.Alert(string.Format(CSingleton<StringPack>.Instance.STRING_SCENE_LOAD_FAIL, "VIP"), null, null);
                    break;
                }
                yield return wait_0_5_sec;
            }

            _wait_api_response = null;
        }

        /// <summary>
        /// The fill comes from the server's userGradeStatus percent, so "45" gives 0.45, while the
        /// text is rebuilt from local exp. Grade 7 shows 0 / 0, grade 1 shows exp over the first
        /// end point, and other grades show progress inside the tier at index _vip - 1. Example:
        /// _vip 3 with tier start 3000, end 8000 and 5000 exp shows 2000 / 5000.
        /// </summary>
        private void set_init(JSONNode node_)
        {
            _txt_gague_percent.text = string.Format("{0} % ", node_["userGradeStatus"].Value);
            _img_gague.fillAmount = node_["userGradeStatus"].AsFloat / 100f;

            if (CSingleton<GlobalInstance>.Instance.data.mine._vip == 7) {
                _txt_gague_percent.text = string.Format("{0} / {1}", 0, 0);
            }
            else if (CSingleton<GlobalInstance>.Instance.data.mine._vip == 1)
            {
                _txt_gague_percent.text = string.Format("{0} / {1}",
                    CSingleton<GlobalInstance>.Instance.data.mine.get_vip_exp,
                    CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[0]._n_end_point);
            }
            else 
            {
                ulong result_exp = CSingleton<GlobalInstance>.Instance.data.mine.get_vip_exp - CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[CSingleton<GlobalInstance>.Instance.data.mine._vip - 1]._n_start_point;
                ulong max_exp = CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[CSingleton<GlobalInstance>.Instance.data.mine._vip - 1]._n_end_point - CSingleton<GlobalInstance>.Instance.data.get_vip_grade_data[CSingleton<GlobalInstance>.Instance.data.mine._vip - 1]._n_start_point;

                _txt_gague_percent.text = string.Format("{0} / {1}", result_exp, max_exp);
            }

            // All markers are hidden first; below grade 7, only the entry at _vip - 1 is shown
            // again. The color arrays are read with the same index, so they must be at least as
            // long as the marker arrays.
            for (int i=0; i<_arr_go_now_vip.Length; i++) {
                _arr_go_now_vip[i].SetActive(false);
                _arr_go_now_color[i].SetActive(false);
            }
            
            for (int i=0; i<_arr_go_next_vip.Length; i++) {
                _arr_go_next_vip[i].SetActive(false);
                _arr_go_next_color[i].SetActive(false);
            }

            if (CSingleton<GlobalInstance>.Instance.data.mine._vip < 7) {
                _go_grade_up.SetActive(true);

                _arr_go_now_vip[CSingleton<GlobalInstance>.Instance.data.mine._vip - 1].SetActive(true);
                _arr_go_now_color[CSingleton<GlobalInstance>.Instance.data.mine._vip - 1].SetActive(true);

                _arr_go_next_vip[CSingleton<GlobalInstance>.Instance.data.mine._vip - 1].SetActive(true);
                _arr_go_next_color[CSingleton<GlobalInstance>.Instance.data.mine._vip - 1].SetActive(true);
            }
            else {
                _go_grade_up.SetActive(false);
            }

            // userGradeList is converted to text and parsed again into an array. It needs at least
            // one entry for each row in _arr_vip_obj.
            JSONArray arr_data = JSON.Parse(node_["userGradeList"]).AsArray;

            for (int i=0; i<_arr_vip_obj.Length; i++) {
                _arr_vip_obj[i].txt_grade.text = arr_data[i]["typeName"];
                _arr_vip_obj[i].go_select_active.SetActive(false);
            }

            string str_faq = node_["faq"];
            // The FAQ text uses "|" as its line separator.
            _txt_faq.text = str_faq.Replace("|", "\n");
            // All rows were cleared above, so only the player's own grade row stays highlighted.
            _arr_vip_obj[CSingleton<GlobalInstance>.Instance.data.mine._vip - 1].go_select_active.SetActive(true);
        }

        public void click_benefit()
        {
            _go_benefit.SetActive(true);
            _go_faq.SetActive(false);
        }

        public void click_faq()
        {
            _go_benefit.SetActive(false);
            _go_faq.SetActive(true);
        }

        /// <summary>
        /// Maps _vip 1 to 7 onto the card texture names that setup loads, white for 1 through black
        /// for 7. Any other grade gives an empty name.
        /// </summary>
        private string get_card_color_name()
        {
            int vip_idx = CSingleton<GlobalInstance>.Instance.data.mine._vip - 1;
            if (vip_idx == 0)
            {
                return "VIPCardWhite";
            }
            else if (vip_idx == 1)
            {
                return "VIPCardYellow";    
            }
            else if (vip_idx == 2)
            {
                return "VIPCardGreen";
            }
            else if (vip_idx == 3)
            {
                return "VIPCardPink";
            }
            else if (vip_idx == 4)
            {
                return "VIPCardBlue";
            }
            else if (vip_idx == 5)
            {
                return "VIPCardRed";
            }
            else if (vip_idx == 6)
            {
                return "VIPCardBlack";
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
