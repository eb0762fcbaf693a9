/*
 * A reel line that runs its own stop sequence: after any thrill wait it writes the result symbols,
 * dips the header symbol down and back up with LeanTween, plays a stop sound and symbol-stop
 * effects, then reports to the reel manager with EndReelLine(0). The stop sound and the effects
 * both read the shown result ids. _is_stop_eff_ani is cleared before the effects run and set by
 * ShowSymbolStopEffect, which makes the coroutine wait an extra second. insert_symbol swaps pooled
 * symbol objects in place, routing ids 41 to 44 through the 41 pool and passing the real id on to
 * the wild symbol component.
 */
using System.Collections;
using UnityEngine;
using core.foundation;
using BelraTia;

public class HarlihReelLine : ReelLine
{
    private bool _is_stop_eff_ani; // 심볼스탑 이펙트 쿠팅 변수

    private void Awake()
    {
        MustRegisterReel();
    }

    /// <summary>
    /// Coroutine run when the header reaches its stop. The order matters: symbols are inserted
    /// before the drop tween, and the flag reset comes before ShowSymbolStopEffect can set it.
    /// </summary>
    protected override IEnumerator HeaderMoveCheckRollTime()
    {
        // 이펙트 릴-0, 보너스 Chasing
        float fReelStopDwonTime = 0f;

        // 다른 이펙트 발동여부
        if (fCurrentThrillTime > 0f)
        {
            SetThrillBox(true);

            // A non-zero time returned here is used as the drop time; only a zero lets the
            // control-param defaults below apply.
            fReelStopDwonTime = ChangeChaingParam();

            // Holds the stop for the thrill time, counted down by frame time.
            while (fCurrentThrillTime > 0f)
            {
                fCurrentThrillTime -= Time.deltaTime;
                yield return null;
            }
        }

        fCurrentThrillTime = 0f;
        // Result symbols are inserted only after the thrill wait, so the drop below already shows
        // the final ids.
        InsertCurrentSymbol(get_result_symbol_id(), 3);
        SetCheckHeaderDis(true);

        // 릴-0, 보너스 Chasing 타임 제외
        if (!SpinControlParam.isDelayReelUse && fReelStopDwonTime == 0f)
        {
            // With no thrill drop time, isDelayReelUse picks between the delayed and the normal
            // down time.
            fReelStopDwonTime = SpinControlParam.fDownTime;
        }
        else if (SpinControlParam.isDelayReelUse && fReelStopDwonTime == 0f)
        {
            fReelStopDwonTime = SpinControlParam.fDelayDownTime;
        }

        // Moves the header symbol down by fReelStopHeight symbol spacings over the drop time; for
        // example a height of 0.2 with a spacing of 100 gives a 20-unit dip.
        LeanTween.moveLocal(_symbol_arr[nMoveHeaderIndex].gameObject,
            Vector3.down * (fReelSymbolYDis * SpinControlParam.fReelStopHeight), fReelStopDwonTime);

        // 살짝 움직이도록 코딩
        yield return new WaitForSeconds(fReelStopDwonTime * 1.2f);

        // Waiting 1.2 times the drop time lets the dip tween finish before the thrill box is
        // hidden.
        SetThrillBox(false);
        _is_stop_eff_ani = false;

        // When _is_reel_able_stop is false, the stop animation and sound are skipped for this one
        // stop and the flag is re-armed for the next.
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

        // Return time shrinks with spin speed: index 0 gives 0.25 s and index 5 gives 0.15 s.
        float fUpTime = 0.25f - (0.02f * fSpinSpeedIndex);

        LeanTween.moveLocal(_symbol_arr[nMoveHeaderIndex].gameObject, Vector3.zero, fUpTime);

        // Effects start while the return tween is still running; they may set _is_stop_eff_ani,
        // which the wait below reads.
        ShowSymbolStopEffect();

        yield return new WaitForSeconds(fUpTime);

        // isRollEnd is set before the optional extra wait, so it marks the end of motion, not of
        // the effects.
        isRollEnd = true;

        // 심볼스탑 이펙트 확인 후 지나가도록 기다림
        if(_is_stop_eff_ani == true)
        { yield return new WaitForSeconds(1f); }

        // The manager is told last, after motion and any effect wait.
        sReelManager.EndReelLine(0);
    }

    protected override void StartRollIntervalStopRoll(System.Action _acEvent)
    {
        // The interval-stop callback runs at once, with no added delay.
        _acEvent();
    }

    protected override void PlayReelStopSound()
    {
        _normal_on = CheckStopFreeSpinSound();

        // One stop sound is chosen by priority: the plain reel sound when no scatter, bonus or
        // jackpot index is set and CheckStopFreeSpinSound gave 1; otherwise scatter, bonus, then
        // jackpot by their own index; then result 31 or 41 picks SubSound 0 or 10.
        if (nScatterOn == -1 && nBonusOn == -1 && nJackpotOn == -1 && _normal_on ==1)
        {
            CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.arrSndReelStop[_reel_index]);
        }
        else if (nScatterOn != -1)
        {
            CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.arrSndScatterStop[nScatterOn]);
        }
        else if (nBonusOn != -1)
        {
            CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.arrSndBonusStop[nBonusOn]);
        }
        else if (nJackpotOn != -1)
        {
            CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.arrSndJackpotStop[nJackpotOn]);
        }
        else if(_normal_on == 31)
        {
            CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.SubSound[0]);
        }
        else if (_normal_on == 41)
        {
            CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.SubSound[10]);
        }
        else
        {
            CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.arrSndReelStop[_reel_index]);
        }
    }

    /// <summary>
    /// Returns 31 if any shown result id is 31, else 41 if in FREE_SPIN any shown id lies from 41
    /// to 44, else 1; 31 wins over 41 because of the early return. Only the first
    /// bShowOneReelSymbolCnt result ids are scanned.
    /// </summary>
    protected int CheckStopFreeSpinSound()
    {
        // 프리스핀 2스핀 이펙트 테스트
        int stopSoundType = 1;

        for (int index = 0; index < sReelManager.bShowOneReelSymbolCnt; ++index)
        {
            if (get_result_symbol_id()[index] == 31u)
            {
                stopSoundType = 31;
                break;
            }
        }

        if (stopSoundType == 31)
        {
            return stopSoundType;
        }

        // 더블와일드 이펙트 테스트
        if (_slot_manager.eSpin == eSpinType.FREE_SPIN)
        {
            for (int index = 0; index < sReelManager.bShowOneReelSymbolCnt; ++index)
            {
                if (41u <= get_result_symbol_id()[index]
                    && 44u >= get_result_symbol_id()[index])
                {
                    stopSoundType = 41;
                    break;
                }
            }
        }

        return stopSoundType;
    }

    /// <summary>
    /// Starts a stop-effect coroutine on each shown symbol that qualifies and marks
    /// _is_stop_eff_ani: id 21 counts only while a scatter index is set, id 31 always, and ids 41
    /// to 44 only in FREE_SPIN.
    /// </summary>
    protected override void ShowSymbolStopEffect()
    {
        //프리스핀 테스트
        if (nScatterOn != -1)
        {
            for (int index = 0; index < sReelManager.bShowOneReelSymbolCnt; ++index)
            {
                if (get_result_symbol_id()[index] == 21u)
                {
                    _is_stop_eff_ani = true;
                    StartCoroutine(get_show_symbol(index).ShowSymbolStopEffect(_slot_manager.eSpin));
                }
            }
        }

        // 프리스핀 2스핀 테스트
        for (int index = 0; index < sReelManager.bShowOneReelSymbolCnt; ++index)
        {
            if (get_result_symbol_id()[index] != 31u)
            {
                continue;
            }

            _is_stop_eff_ani = true;
            StartCoroutine(get_show_symbol(index).ShowSymbolStopEffect(_slot_manager.eSpin));
        }

        // 더블와일드
        if (_slot_manager.eSpin == eSpinType.FREE_SPIN)
        {
            bool isWildWin = false;
            for (int index = 0; index < sReelManager.bShowOneReelSymbolCnt; ++index)
            {
                if (41u <= get_result_symbol_id()[index]
                    && 44u >= get_result_symbol_id()[index])
                {
                    _is_stop_eff_ani = true;
                    isWildWin = true;
                    StartCoroutine(get_show_symbol(index).ShowSymbolStopEffect(_slot_manager.eSpin));
                }
            }

            // 푼스테크 사운드
            if (isWildWin == true)
            {
                // The extra sound plays once per reel stop, however many symbols matched, because
                // the flag is checked after the loop.
                CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.SubSound[10]);
            }
        }
    }

    /// <summary>
    /// Replaces the symbol at index_ with a pooled one: an existing symbol hands over its local
    /// position and sibling order before going back to its pool, while an empty slot gets a
    /// position computed from its index.
    /// </summary>
    public override void insert_symbol(int index_, uint id_, bool _is_img_dark_ = false, bool is_register_current_symbol_ = false)
    {
        Vector3 newPosition = Vector3.zero;
        int siblingIndex = -1;

        if (null != _symbol_arr[index_])
        {
            newPosition = _symbol_arr[index_].trsMy.localPosition;
            siblingIndex = _symbol_arr[index_].trsMy.GetSiblingIndex();
            _symbol_arr[index_].ReturnSymbolPool();
            _symbol_arr[index_] = null;
        }
        else
        {
            // Slots run top to bottom: with 5 slots, a spacing of 100 and nSymbolBottmCnt 1, index
            // 0 sits at 300 and index 4 at -100.
            newPosition = Vector3.up * (fReelSymbolYDis * (_symbol_arr.Length - 1 - index_) - fReelSymbolYDis * nSymbolBottmCnt);
        }

        // Ids 41 to 44 all come from the 41 pool as id 41; the real id is then passed to
        // HarlihWildSymbol, which the pooled object must carry.
        if(41 <= id_ && 44 >= id_)
        {
            _symbol_arr[index_] = sReelManager.GetSymbol(CSingleton<GlobalInstance>.Instance.poolManager.Get(string.Format("{0} Pool", 41)), 41);
            _symbol_arr[index_].GetComponent<HarlihWildSymbol>().set_multiple_symbol_id(id_);
        }
        else
        {
            _symbol_arr[index_] = sReelManager.GetSymbol(CSingleton<GlobalInstance>.Instance.poolManager.Get(string.Format("{0} Pool", id_)), id_);
        }

        _symbol_arr[index_].InsertReel(newPosition, trsMy);
        _symbol_arr[index_].nSymbolIndexToReelLine = index_;

        // Restoring the old sibling index keeps the replacement at the same draw order.
        if (siblingIndex != -1)
        {
            _symbol_arr[index_].SetDepthIndex(siblingIndex);
        }

        if (is_register_current_symbol_)
        {
            _current_symbol_index_l.Add(index_);
        }

        // While the reel is dark, newly inserted symbols are darkened as well, so they match the
        // rest.
        if (isReelSymbolDark)
        {
            _symbol_arr[index_].SetSymbolColor(true, 0);
        }
    }
}
