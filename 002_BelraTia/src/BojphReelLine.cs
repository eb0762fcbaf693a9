/*
 * Reel line for this game that customizes how a reel stops and what it plays when it stops.
 * HeaderMoveCheckRollTime waits out any thrill time, inserts the result symbols, drops and bounces
 * the header symbol, then starts the stop effects and reports the line's end to the reel manager.
 * Stop sounds and stop effects depend on the special symbols found, on symbol id 31 and on the
 * spin type. Inserted symbols with id 42 that carry a BojphBonusWildSymbol component receive the
 * free spin manager's bonus coin.
 */
using UnityEngine;
using System.Collections;
using core.foundation;
using core.system;
using core.system.text;
using System;
using Utils;
/// <summary>
/// 우선 3릴 돌릴때와 5릴돌릴때 처리
/// </summary>
public class BojphReelLine : ReelLine {

    #region 그 전에 돌렸던 보너스 횟수.
    /// <summary>
    /// Found in Awake; InsertSymbolIrregular needs it for the bonus coin.
    /// </summary>
    private BojphFreeSpin _private_free_spin_manager;

    /*프리스핀 보너스 처리시 현재 보너스의 값을 얻어 와서 
     * 프리스핀 보너스별 심볼에 따라
     * 배수 처리를 하게 하려고 한다.
     * 총 3가지 종류의 프리스핀 보너스 심볼이 있다.
     */
    #endregion

    void Awake()
    {
        MustRegisterReel();
        _private_free_spin_manager = FindObjectOfType<BojphFreeSpin>();
    }

    protected override IEnumerator HeaderMoveCheckRollTime()
    {
        float fReelStopDwonTime = 0.0f;
        // With thrill time, the thrill box shows and ChangeChaingParam supplies the drop time; the
        // spin parameters below replace that value only when it is zero.
        if (fCurrentThrillTime > 0)
        {
            SetThrillBox(true);
            fReelStopDwonTime = ChangeChaingParam();
            while (fCurrentThrillTime > 0)
            {
                fCurrentThrillTime -= UnityEngine.Time.deltaTime;
                yield return null;
            }
        }

        fCurrentThrillTime = 0;
        InsertCurrentSymbol(get_result_symbol_id(), 3);
        SetCheckHeaderDis(true);

        // Without a drop time from the thrill, a delayed reel uses fDelayDownTime and a normal
        // reel uses fDownTime.
        if (!SpinControlParam.isDelayReelUse && fReelStopDwonTime == 0)
        {
            fReelStopDwonTime = SpinControlParam.fDownTime;
        }
        else if (SpinControlParam.isDelayReelUse && fReelStopDwonTime == 0)
        {
            fReelStopDwonTime = SpinControlParam.fDelayDownTime;
        }
        LeanTween.moveLocal(_symbol_arr[nMoveHeaderIndex].gameObject, Vector3.down * (fReelSymbolYDis * SpinControlParam.fReelStopHeight), fReelStopDwonTime);

        // Waits 20 percent beyond the drop tween before the stop animation, for example 0.6 s for
        // a 0.5 s drop.
        yield return new WaitForSeconds(fReelStopDwonTime * 1.2f);
        SetThrillBox(false);

        // A reel flagged as not stoppable skips the stop animation and sound once and is re-armed
        // for the next stop.
        if (_is_reel_able_stop)
        {
            sReelManager._reel_effect.ShowReelStopAnimation(_reel_index);


            PlayReelStopSound();
        }
        else
        {
            _is_reel_able_stop = true;
        }

        SetOffSymbolSpinTypeParm();
        yield return new WaitForSeconds(0.05f);
        // Higher speed indexes shorten the bounce back: index 0 gives 0.25 s and index 5 gives
        // 0.15 s.
        float fUpTime = 0.25f - 0.02f * fSpinSpeedIndex;
        LeanTween.moveLocal(_symbol_arr[nMoveHeaderIndex].gameObject, Vector3.zero, fUpTime);

        yield return new WaitForSeconds(fUpTime);
        isRollEnd = true;
        ShowSymbolStopEffect();
        // isRollEnd is set and the stop effects are started before the manager is told that this
        // line has ended.
        sReelManager.EndReelLine(0);
    }

    protected override void StartRollIntervalStopRoll(Action _acEvent)
    {
        // Runs the callback at once, with no interval between reel stops.
        _acEvent();
    }

    protected override void PlayReelStopSound()
    {
        // Scatter, bonus and jackpot stop sounds take priority, in that order, then the sound for
        // symbol id 31, then the reel's own stop sound; -1 means that kind was not found.
        _normal_on = CheckStopFreeSpinSound();

        if (nScatterOn == -1 && nBonusOn == -1 && nJackpotOn == -1 && _normal_on == 1)
            SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.arrSndReelStop[_reel_index], 0f, 0f, false);
        else if (nScatterOn != -1)
            SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.arrSndScatterStop[nScatterOn], 0f, 0f, false);
        else if (nBonusOn != -1)
            SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.arrSndBonusStop[nBonusOn], 0f, 0f, false);
        else if (nJackpotOn != -1)
            SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.arrSndJackpotStop[nJackpotOn], 0f, 0f, false);
        else if (_normal_on == 31)
        {
            SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.SubSound[0]);
        }
        else
            SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.arrSndReelStop[_reel_index], 0f, 0f, false);
    }

    protected int CheckStopFreeSpinSound()
    {
        // Returns 31 if any visible result row holds id 31, and 1 otherwise.
        int snd_free_bonus = 1;
        for (int i = 0; i < sReelManager.bShowOneReelSymbolCnt; i++)
        {
            if(get_result_symbol_id()[i] == 31)
            {
                snd_free_bonus = 31;
                break;
            }
        }
        return snd_free_bonus;
    }
    /// <summary>
    /// little anim and sound that are called when each reel stop.
    /// </summary>
    protected override void ShowSymbolStopEffect()
    {
        if (_slot_manager.eSpin == eSpinType.NORMAL || _slot_manager.eSpin == eSpinType.FEATURE_SPECIAL_REEL) // 일반 스핀같은 경우는 모든 심볼 stop 나타냄.
        {

            // In normal and special-reel spins, stop effects play on all visible symbols, but only
            // when this reel found a scatter, bonus or jackpot.
            if (nScatterOn != -1 || nBonusOn != -1 || nJackpotOn != -1)
            {
                for (int i = 0; i < sReelManager.bShowOneReelSymbolCnt; i++)
                {
                    StartCoroutine(get_show_symbol(i).ShowSymbolStopEffect(_slot_manager.eSpin));
                }
            }
        }
        else if (_slot_manager.eSpin == eSpinType.FREE_SPIN)
        {
            // One flag per visible row decides which symbols play their stop effect.
            bool[] arr_is_play = sSlotFreeSpin.CheckStopSymbolAnimation(_reel_index);
            for (int i = 0; i < sReelManager.bShowOneReelSymbolCnt; i++)
            {
                if (arr_is_play[i] == false)
                {
                    continue;
                }

                StartCoroutine(get_show_symbol(i).ShowSymbolStopEffect(_slot_manager.eSpin));
            }
        }
        else
        {
            for (int i = 0; i < sReelManager.bShowOneReelSymbolCnt; i++)
            {
                StartCoroutine(get_show_symbol(i).ShowSymbolStopEffect(_slot_manager.eSpin));
            }
        }
    }

    /// <summary>
    /// Forwards the flag to every entry of _symbol_arr.
    /// </summary>
    public void set_hide_symbol(bool is_show_)
    {
        CjpwSymbol symbol = null;
        for(int i = 0; i < _symbol_arr.Length; i ++)
        {
            // Every entry must be a CjpwSymbol, because the cast throws
            // InvalidCastException otherwise.
            symbol = (CjpwSymbol)_symbol_arr[i];
            symbol.set_hide_symbol(is_show_);
        }
    }

    protected override void InsertSymbolIrregular(uint[] symbol_id_arr_)
    {
        for (int i = 0; i < symbol_id_arr_.Length; i++)
        {
            if (symbol_id_arr_[i] == 42)
            {
                // The result position is mapped through _current_symbol_index_l to its symbol
                // object, and objects without a BojphBonusWildSymbol component are skipped.
                var wild_symbol = _symbol_arr[_current_symbol_index_l[i]].GetComponent<BojphBonusWildSymbol>();
                if (null == wild_symbol) continue;
                wild_symbol.set_bonus_coin(_private_free_spin_manager.get_bonus_coin());

                wild_symbol = null;
            }
        }
    }
}
