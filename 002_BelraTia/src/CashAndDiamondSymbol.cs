/*
 * A pooled reel symbol with an id and three looks: plain image, dimmed overlay and win effect.
 * Each setter shows one overlay and hides the other, either called with false returns to the plain
 * image, and only the image object must be assigned.
 */
using UnityEngine;
using core.system.objectpool;

public class CashAndDiamondSymbol : PooledObject
{
    [SerializeField]
    int _symbol_id = 0;

    public int get_symbol_id()
    {
        return _symbol_id;
    }


    [SerializeField]
    GameObject _go_symbol_img;

    [SerializeField]
    GameObject _go_symbol_disable;

    [SerializeField]
    GameObject _go_symbol_win_eff;

    public void set_win_eff(bool is_show_)
    {
        _go_symbol_img.SetActive(!is_show_);

        if(null != _go_symbol_disable)
        {
            _go_symbol_disable.SetActive(false);
        }

        if(null != _go_symbol_win_eff)
        {
            _go_symbol_win_eff.SetActive(is_show_);
        }
    }


    public void set_disable_img(bool is_show_)
    {
        _go_symbol_img.SetActive(!is_show_);

        if (null != _go_symbol_win_eff)
        {
            _go_symbol_win_eff.SetActive(false);
        }

        if (null != _go_symbol_disable)
        {
            _go_symbol_disable.SetActive(is_show_);
        }
    }
}
