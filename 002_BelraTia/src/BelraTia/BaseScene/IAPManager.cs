using System;

using core;
using core.foundation;
using BelraTia.SlotsLobbyScene;

namespace BelraTia.BaseScene
{
    /// <summary>
    /// Purchases through Core's billing bridge.
    /// </summary>
    public class IAPManager : CSingleton<IAPManager>
    {
        /// <summary>
        /// Product ids of the spin of fortune start with this.
        /// </summary>
        const string SPIN_OF_FORTUNE = "spin_of_fortune";

        /// <summary>
        /// Whether a spin of fortune was bought and not consumed yet; a null product_id_ asks for
        /// any of them.
        /// </summary>
        public bool is_unconsumed_spin_of_fortune(string product_id_)
        {
            foreach (string product in purchased())
            {
                if (product_id_ == null ? product.StartsWith(SPIN_OF_FORTUNE) : product == product_id_)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Consumes the bought spins of fortune, then calls on_delivered_.
        /// </summary>
        public void delivery_product(Action on_delivered_)
        {
            foreach (string product in purchased())
            {
                if (product.StartsWith(SPIN_OF_FORTUNE))
                {
                    CSingleton<Core>.Instance.ConsumePurchased(product);
                }
            }

            on_delivered_();
        }

        /// <summary>
        /// Shows the balance going from before_ to before_ + add_ on the lobby's top menu.
        /// </summary>
        public void load_balance_ui_eff(ulong before_, ulong add_, SCENE_POSITION position_, string source_)
        {
            if (position_ == SCENE_POSITION.LOBBY && BootStrap.Instance.currentManager is SlotsLobbyManager)
            {
                ((SlotsLobbyManager)BootStrap.Instance.currentManager).UpdateTopMenu(before_ + add_);
            }
        }

        static string[] purchased()
        {
            string list = CSingleton<Core>.Instance.PeekPurchased();

            return string.IsNullOrEmpty(list) ? new string[0] : list.Split(',');
        }
    }
}
