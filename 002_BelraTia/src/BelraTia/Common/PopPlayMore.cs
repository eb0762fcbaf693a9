using UnityEngine;

using core;
using core.foundation;
using BelraTia.UI.Popup;
using BelraTia.UI.Text;

namespace BelraTia.Common
{
    /// <summary>
    /// Offers one product to buy to play more; buying goes to the store through Core's billing.
    /// </summary>
    public class PopPlayMore : PopupBase
    {
        [SerializeField] private TextExt _txt_count;
        [SerializeField] private TextExt _txt_price;

        string _product_id;
        int _product_type;

        /// <summary>
        /// product_type_ is the kind of product (13: bingo balls).
        /// </summary>
        public void setup_and_show(string product_id_, int product_type_, string amount_, uint count_)
        {
            _product_id = product_id_;
            _product_type = product_type_;

            _txt_count.text = count_.ToString();
            _txt_price.text = amount_;

            Show();
        }

        public void on_click_btn_buy()
        {
            Debug.Log("purchase : " + _product_type + " " + _product_id);

            CSingleton<Core>.Instance.Purchase(_product_id);
        }
    }
}
