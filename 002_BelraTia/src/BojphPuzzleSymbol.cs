/*
 * Puzzle wheel symbol that holds a payout and shows it through a prize-info animator and an image
 * font. show_prize and show_prize_to_wheel store the amount, set_show_prize displays or hides it,
 * and set_win_eff switches the win effect and the prize animation. The base stop, color, bottom
 * check and return hooks do nothing here.
 */
using UnityEngine;
using System.Collections;
using core.foundation;
using UnityEngine.UI;
using core.system;
using core.system.text;

public class BojphPuzzleSymbol : Symbol {

    #region Animator

    [SerializeField]
    private Animator _ani_prize_info;

    [SerializeField]
    private ImageFont _imgf_prize_info;

    [SerializeField]
    private Image _img_puzzle;

    private ulong _payout = 0;

    #endregion
    void Awake()
    {
        MustRegisterReel();
    }

    public override void CheckBottomUp()
    {
        
    }

    public override IEnumerator ShowSymbolStopEffect(eSpinType e_spin_type_)
    {
        yield return null;
    }

    public override void SetSymbolColor(bool _isDark, int _nUseType = 0)
    {
        
    }

    public override void ReturnAnimation()
    {
        
    }

    public void show_prize(ulong prize_)
    {
        // A zero prize hides both the puzzle image and the prize info; a nonzero prize only
        // enables the image and leaves the prize info to set_show_prize.
        _payout = prize_;
        if (prize_ == 0)
        {
            if (null != _img_puzzle)
            {
                _img_puzzle.enabled = false;
            }
            _ani_prize_info.gameObject.SetActive(false);
        }
        else
        {
            if (null != _img_puzzle)
            {
                _img_puzzle.enabled = true;
            }
        }
    }

    public void show_prize_to_wheel(byte multiple_, ulong prize_)
    {
        // The multiple is widened before multiplying, so a multiple of 3 on 500 stores 1500; the
        // prize info is hidden for a zero prize and left as it was otherwise.
        ulong mul = multiple_;
        if(prize_ == 0)
        {
            _ani_prize_info.gameObject.SetActive(false);
        }
        _payout = prize_ * mul;
    }
    public override void set_win_eff(bool is_on_show_, bool is_use_win_box_ = true)
    {
         
            goSymbolDisableImg.SetActive(false);
            goWinEffect.SetActive(is_on_show_);

            if(is_on_show_)
            {
                _ani_prize_info.Play("PrizeInfo");
            }
            else if(!is_on_show_)
            {
                _ani_prize_info.Play("PrizeInfoDefault");
            }
    }

    public void set_show_prize(bool is_show_)
    {
        // Showing with a zero payout changes nothing.
        if(_payout !=0 && is_show_)
        {
            _ani_prize_info.gameObject.SetActive(true);
            _imgf_prize_info.SetString(StringKit.numberToString(_payout, 12, 5));
        }
        else if(!is_show_)
        {
            _ani_prize_info.gameObject.SetActive(false);
        }
    }
    public override void set_show_disable_img(bool is_on_show_)
    {
        // The disable image and the normal symbol image are always set opposite to each other.
        goSymbolDisableImg.SetActive(is_on_show_);
        goSymbolImg.SetActive(!is_on_show_);
    }

}
