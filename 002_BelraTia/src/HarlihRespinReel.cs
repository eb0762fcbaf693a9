/*
 * A reel on the respin board whose stop coroutine follows the regular reel line without the stop
 * animation and reports with EndReelLine(15). Only slot 0 is checked for id 31, which selects the
 * stop sound and a stop effect that adds a one-second wait. HarlihReelManager starts these reels
 * by cell index, while set_private_result_symbol, set_hide_symbol and clear_data let outside code
 * set the single result, hide symbols and return them to the pool.
 */
using System.Collections;
using UnityEngine;

public class HarlihRespinReel : ReelLine
{
    /// <summary>
    /// Set by ShowSymbolStopEffect when the shown symbol is id 31; read after the return tween to
    /// hold the end for one second.
    /// </summary>
    private bool _is_stop_ani;

    private void Awake()
    {
        MustRegisterReel();
    }

    /// <summary>
    /// Same stop sequence as the main reels, except that no stop animation is requested and
    /// _is_stop_ani is reset inside ShowSymbolStopEffect.
    /// </summary>
    protected override IEnumerator HeaderMoveCheckRollTime()
    {
        // 이펙트 릴-0, 보너스 Chasing
        float fReelStopDwonTime = 0f;

        // 다른 이펙트 발동여부
        if (fCurrentThrillTime > 0f)
        {
            SetThrillBox(true);

            fReelStopDwonTime = ChangeChaingParam();

            while (fCurrentThrillTime > 0f)
            {
                fCurrentThrillTime -= Time.deltaTime;
                yield return null;
            }
        }

        fCurrentThrillTime = 0f;
        InsertCurrentSymbol(get_result_symbol_id(), 3);
        SetCheckHeaderDis(true);

        // 릴-0, 보너스 Chasing 타임 제외
        if (!SpinControlParam.isDelayReelUse && fReelStopDwonTime == 0f)
        {
            fReelStopDwonTime = SpinControlParam.fDownTime;
        }
        else if (SpinControlParam.isDelayReelUse && fReelStopDwonTime == 0f)
        {
            fReelStopDwonTime = SpinControlParam.fDelayDownTime;
        }

        LeanTween.moveLocal(_symbol_arr[nMoveHeaderIndex].gameObject,
            Vector3.down * (fReelSymbolYDis * SpinControlParam.fReelStopHeight), fReelStopDwonTime);

        // 살짝 움직이도록 코딩
        yield return new WaitForSeconds(fReelStopDwonTime * 1.2f);

        SetThrillBox(false);

        // When the stop is not allowed to sound, the sound is skipped once and the flag is
        // re-armed.
        if (_is_reel_able_stop)
        {
            PlayReelStopSound();
        }
        else
        {
            _is_reel_able_stop = true;
        }

        SetOffSymbolSpinTypeParm();

        yield return new WaitForSeconds(0.05f);

        // Return time: 0.25 s at speed index 0, 0.19 s at index 3.
        float fUpTime = 0.25f - (0.02f * fSpinSpeedIndex);

        LeanTween.moveLocal(_symbol_arr[nMoveHeaderIndex].gameObject, Vector3.zero, fUpTime);

        ShowSymbolStopEffect();

        yield return new WaitForSeconds(fUpTime);

        isRollEnd = true;

        if (_is_stop_ani) yield return new WaitForSeconds(1f);

        // The manager is told last, after motion and any effect wait.
        sReelManager.EndReelLine(15);
    }

    protected override void StartRollIntervalStopRoll(System.Action ac_event_)
    {
        ac_event_();
    }

    protected override void PlayReelStopSound()
    {
        // Same priority as the main reel but without the 41 branch: a 31 from
        // CheckStopFreeSpinSound selects SubSound 0.
        _normal_on = CheckStopFreeSpinSound();

        if (nScatterOn == -1 && nBonusOn == -1 && nJackpotOn == -1 && _normal_on == 1)
        {
            core.foundation.CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.arrSndReelStop[_reel_index]);
        }
        else if (nScatterOn != -1)
        {
            core.foundation.CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.arrSndScatterStop[nScatterOn]);
        }
        else if (nBonusOn != -1)
        {
            core.foundation.CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.arrSndBonusStop[nBonusOn]);
        }
        else if (nJackpotOn != -1)
        {
            core.foundation.CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.arrSndJackpotStop[nJackpotOn]);
        }
        else if (_normal_on == 31)
        {
            core.foundation.CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.SubSound[0]);
        }
        else
        {
            core.foundation.CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.arrSndReelStop[_reel_index]);
        }
    }

    /// <summary>
    /// Looks only at result slot 0: 31 there gives 31, anything else gives 1.
    /// </summary>
    protected int CheckStopFreeSpinSound()
    {
        // 프리스핀 2스핀 이펙트 테스트
        int stopSoundType = 1;

        if (get_result_symbol_id()[0] == 31u)
        {
            stopSoundType = 31;
        }
        return stopSoundType;
    }

    protected override void ShowSymbolStopEffect()
    {
        // Reads the shown symbol at slot 0 rather than the result array, and the effect coroutine
        // is given eSpinType.Null.
        _is_stop_ani = false;

        //프리스핀 3
        if (get_show_symbol(0).get_symbol_id == 31u)
        {
            StartCoroutine(get_show_symbol(0).ShowSymbolStopEffect(eSpinType.Null));
            _is_stop_ani = true;
        }
    }

    /// <summary>
    /// Every slot is cast to CjpwSymbol, so each slot must hold one.
    /// </summary>
    public void set_hide_symbol(bool is_hide_)
    {
        CjpwSymbol sym = null;

        for (int index = 0; index < _symbol_arr.Length; ++index)
        {
            sym = (CjpwSymbol)_symbol_arr[index];
            sym.set_hide_symbol(is_hide_);
        }
    }

    /// <summary>
    /// Keeps a one-entry result array and reallocates only when the length differs;
    /// arrNResultSymbol must already exist.
    /// </summary>
    public void set_private_result_symbol(uint symbol_id_)
    {
        if (arrNResultSymbol.Length != 1)
        {
            arrNResultSymbol = null;
            arrNResultSymbol = new uint[1];
        }

        arrNResultSymbol[0] = symbol_id_;
    }

    /// <summary>
    /// Coroutines are stopped first so no stop sequence touches symbols after they go back to the
    /// pool; empty slots are skipped.
    /// </summary>
    public void clear_data()
    {
        StopAllCoroutines();

        for (int index = 0; index < _symbol_arr.Length; ++index)
        {
            if (null == _symbol_arr[index])
            {
                continue;
            }

            _symbol_arr[index].ReturnSymbolPool();
            _symbol_arr[index] = null;
        }
    }

    /// <summary>
    /// Same as the main reel's insert_symbol, without the 41 to 44 routing, and with its own colour
    /// rules.
    /// </summary>
    public override void insert_symbol(int _nIndex, uint _nID, bool _isImgColorDark = false, bool _isRegisterCurrentSymbol = false)
    {
        Vector3 newPosition = Vector3.zero;
        int siblingIndex = -1;

        if (null != _symbol_arr[_nIndex])
        {
            newPosition = _symbol_arr[_nIndex].trsMy.localPosition;
            siblingIndex = _symbol_arr[_nIndex].trsMy.GetSiblingIndex();
            _symbol_arr[_nIndex].ReturnSymbolPool();
            _symbol_arr[_nIndex] = null;
        }
        else
        {
            // With 3 slots, a spacing of 100 and no bottom count, index 0 is placed at 200.
            newPosition = Vector3.up *
                          (fReelSymbolYDis * (_symbol_arr.Length - 1 - _nIndex) - fReelSymbolYDis * nSymbolBottmCnt);
        }

        _symbol_arr[_nIndex] = sReelManager.GetSymbol(
            core.foundation.CSingleton<BelraTia.GlobalInstance>.Instance.poolManager.Get(string.Format("{0} Pool", _nID)), _nID);

        _symbol_arr[_nIndex].InsertReel(newPosition, trsMy);
        _symbol_arr[_nIndex].nSymbolIndexToReelLine = _nIndex;

        if (siblingIndex != -1)
        {
            _symbol_arr[_nIndex].SetDepthIndex(siblingIndex);
        }

        // Registered symbols keep their colour, unregistered ones other than id 31 are darkened,
        // and a dark reel darkens every symbol.
        if (_isRegisterCurrentSymbol)
        {
            _current_symbol_index_l.Add(_nIndex);
        }
        else if (_nID != 31)
        {
            _symbol_arr[_nIndex].SetSymbolColor(true, 0);
        }

        if (isReelSymbolDark)
        {
            _symbol_arr[_nIndex].SetSymbolColor(true, 0);
        }
    }
}
