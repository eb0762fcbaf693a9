/*
 * A wild symbol that shows a coin value over its image. Each time it is placed on a reel, it picks
 * a multiple from the global free-bonus table, multiplies it by the current total bet and prints
 * the result in short form. set_bonus_coin lets a jackpot payout replace that value.
 */
using System.Collections;
using UnityEngine;

public class BojphBonusWildSymbol : BojphSymbol
{
    private ushort _multiple;  // 심볼의 멀티플 값.
    private ulong _bonus_coin;  // 멀티플 * 베팅 을 대입해서 심볼 이미지에 나타내기 위함.
    [SerializeField] private ImageFont _imgf_normal_prize;

    private void Awake()
    {
        // Registers the reel data at once; InsertReel repeats this if trsMy is still null.
        MustRegisterReel();
    }

    public override void CheckBottomUp()
    {
        // nothing!
    }

    public override IEnumerator ShowSymbolStopEffect(eSpinType e_spin_type_)
    {
        // Without a stop effect, or when the spin type does not use one, nothing is shown.
        if (null == aniStopSymbolEffect)
        {
            yield break;
        }

        if (false == check_use_stop_animation(e_spin_type_))
        {
            yield break;
        }

        goSymbolImg.gameObject.SetActive(false);
        aniStopSymbolEffect.gameObject.SetActive(true);
        // Hides the symbol image for exactly the length of the effect's current state, then
        // restores it.
        yield return new WaitForSeconds(aniStopSymbolEffect.GetCurrentAnimatorStateInfo(0).length);

        aniStopSymbolEffect.gameObject.SetActive(false);
        goSymbolImg.gameObject.SetActive(true);
    }

    public override void SetSymbolColor(bool _isDark, int _nUseType = 0)
    {
        if (false == _isDark)
        {
            imgSymbol.color = clNormal;
        }
        else
        {
            imgSymbol.color = clDisable;
        }
    }

    // 심볼이 그려질 때 멀티플과 코인을 세팅해준다.
    public void set_multiple()
    {
        // Example: table length 4 and a random value of 57 (range 0 to 99) gives index 1; with a
        // bet of 1000 and a multiple of 5, the coin is 5000.
        var index = Random.Range(0, 100);
        var use_index = index % BojphGlobalData.Instance.get_free_bonus_multiple_data().Length;

        _multiple = BojphGlobalData.Instance.get_free_bonus_multiple_data()[use_index];
        _bonus_coin = SlotCommonResources.Instance.get_total_bet() * _multiple;
    }

    public ulong get_bonus_coin()
    {
        return _bonus_coin;
    }

    // jackpot win payout.
    public void set_bonus_coin(ulong bonus_coin_)
    {
        // The multiple is cleared because the coin no longer comes from bet times multiple.
        _multiple = 0;
        _bonus_coin = bonus_coin_;
        show_coin();
    }

    // 화면에 해당 베팅 대입하여 보여주기.kmbt
    public void show_coin()
    {
        _imgf_normal_prize.SetString(SlotCommonResources.Instance.get_kmbt_0_xx_ver(_bonus_coin));
    }

    public override void InsertReel(Vector3 _v3Pos, Transform _trsParant)
    {
        if (null == trsMy)
        {
            MustRegisterReel();
        }

        trsMy.SetParent(_trsParant);
        trsMy.localScale = Vector3.one;
        trsMy.localPosition = _v3Pos;

        base.gameObject.SetActive(true);

        // Every insertion rolls a new multiple and redraws it.
        set_multiple();
        show_coin();
    }

    public void set_show_prize_text(bool is_set_)
    {
        if (null != _imgf_normal_prize)
        {
            _imgf_normal_prize.gameObject.SetActive(is_set_);
        }
    }
}
