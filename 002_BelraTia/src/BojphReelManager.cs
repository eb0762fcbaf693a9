/*
 * Reel manager for this game that drives a spin from the reels stopping to OnSpinEnd.
 * CheckAbleRollEnd resets the once-per-spin guards and routes the end of the roll by spin type.
 * check_reel_end then adds bonus gold, classifies the win, plays the five-of-a-kind, free spin
 * bonus and win presentations, and starts SpinEndInterval. SpinEndInterval handles the free spin
 * result, the bonus game, big wins and the bonus panel before ending the spin. RollReSpin and
 * RollFreeSpin stagger reel start and roll times, and the scatter, bonus and pay line sequences
 * are timed coroutines over the symbol lists.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using core.foundation;
using core.system;
using core.system.text;

/// <summary>
/// 슬롯 획득한 돈의 라벨 메니저
/// </summary>
public class BojphReelManager : ReelManager
{
    /// <summary>
    /// Created in Awake; only get_pay_line_data reads it.
    /// </summary>
    protected PayLine_3_5 sSlotPayLine;

    /// <summary>
    /// Cached two-second wait that WinAniSequence yields for each pay line.
    /// </summary>
    private readonly WaitForSeconds wfs2_0f = new WaitForSeconds(2f);

    /// <summary>
    /// 이처리는 spinend에서 처리해준다.
    /// </summary>
    private bool _is_free_spin_result = false;
    /// <summary>
    /// These three are found once in Awake; check_reel_end and SpinEndInterval expect them to
    /// exist.
    /// </summary>
    private BojphFreeSpin _private_free_manager;
    private BojphBonusPanel _bonus_panel;
    private BojphBonus _private_bonus_manager;
    #region 실제한 게임에서 사용할 내용들

    void Awake()
    {
        MustRegisterReel();

        sSlotPayLine = new PayLine_3_5();

        _bonus_panel = FindObjectOfType<BojphBonusPanel>();
        _private_free_manager = FindObjectOfType<BojphFreeSpin>();
        _private_bonus_manager = FindObjectOfType<BojphBonus>();
    }
    /// <summary>
    /// Every cell of the five by three starting grid is symbol id 41.
    /// </summary>
    public override byte[,] get_first_reel()
    {
        /// 릴의 처음 결과를 먼저 구하는 방법.
        ///
        byte[,] first_reel = { { 41, 41, 41 }, { 41, 41, 41 }, { 41, 41, 41 }, { 41, 41, 41 }, { 41, 41, 41 } };
        return first_reel;
    }
    protected override void CheckAbleRollEnd(System.Action _acRollEndEvent)
    {
        //여기서 끝난것을 알린다, 연출이 나타난 것은 체크하지 않는다.
        roll_end = false;
        // Both guards are cleared here so that check_reel_end and SpinEndInterval each run once
        // for this spin.
        reel_end = false;
        acEndEvent = _acRollEndEvent;

        if (_slot_manager.eSpin == eSpinType.RE_SPIN)
        {
            for (int i = 0; i < _reel_lines_arr.Length; i++)
            {
                // In a respin, each reel's result and the feature ids go to the respin handler
                // together with the end callback, which this method does not call.
                _slot_re_spin.save_respin_type_symbol(i, _reel_lines_arr[i].get_result_symbol_id(), SpinParam.arrNFeatureId, acEndEvent);
            }
        }
        else if (_slot_manager.eSpin == eSpinType.FREE_SPIN)
        {
            // The free spin handler decides when the end callback runs.
            _slot_free_spin.EndRollPrev(acEndEvent);
        }
        else if(_slot_manager.eSpin == eSpinType.FEATURE_SPECIAL_REEL)
        {
            // Feature and normal spins register their wins and end at once.
            register_symbol_win();
            acEndEvent();
        }
        else
        {
            register_symbol_win();
            acEndEvent();
        }
    }

    protected override IEnumerator check_reel_end()
    {
        if (reel_end)
            yield break;

        reel_end = true;

        // Bonus gold is added before classification, so a 100-coin line win plus 50 bonus gold is
        // judged as 150.
        _slot_manager._gain_coin += _slot_manager._bonus_gold;

        _e_slot_big_win_type = _slot_manager.CheckBigWinType(_slot_manager._gain_coin);

        if (_slot_manager.eSpin == eSpinType.FEATURE_SPECIAL_REEL)
        {
            yield return _slot_feature.CheckReelEnd();
        }

        if (_e_slot_big_win_type == SLOT_BIG_WIN_TYPE.FIVE_OK_KIND)
        {
            ins_five_of_kind();
            // Counts the five-of-a-kind timer down each frame before hiding the effect.
            while (_five_of_kind_time > 0)
            {
                _five_of_kind_time -= Time.deltaTime;
                yield return null;
            }
            _slot_obj_manager.show_five_of_kind(false);
        }

        #region 프리스핀 결과시 
        /* 프리스핀이 완료되고 결과를 받기 전 처리 해야할 내용이 있다.
         * 보너스를 처리하는 내부를 변경하여 프리스핀 시 받을 수 있는 보너스
         * 중 해당 심볼 갯수에 따라 게임 내부 연출이 필요하다.
         * 현재 순차적으로 슬롯 갯수 만큼 차례대로 보여주며 추가해줘야 한다.
         * 각 서버로부터 받는 inby 값이 0 ~ 1예정도 값사이의 값으로 받고
         * 이 값은 연승식이 아님으로 그대로 output에 넣어줘야 한다.
         * 합은 어쩌피 100이 넘어가지 않는다.
         * 이 처리를 해주기위해서
         */


        if(_slot_manager.eSpin == eSpinType.FREE_SPIN)
        {
            // The free spin bonus display finishes before any win sound or mark appears.
            yield return _private_free_manager.event_show_bonus();
        }
        #endregion
        if (_slot_manager._gain_coin > 0 || _slot_manager.isShowRespinResut || _slot_manager.isShowFreeSpinResult)
        {
            if (_slot_manager.eSpin == eSpinType.NORMAL)
                SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.sndWin.Audio, _slot_manager.sSoundMnager.sndWin.fLoundness, 0.0f,
                    false);
            else if (_slot_manager.eSpin == eSpinType.RE_SPIN)
                SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.sndReSpinWin.Audio, _slot_manager.sSoundMnager.sndReSpinWin.fLoundness, 0.0f,
                    false);
            else if (_slot_manager.eSpin == eSpinType.FEATURE_SPECIAL_REEL)
                SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.sndFeatureSpinWin.Audio, _slot_manager.sSoundMnager.sndFeatureSpinWin.fLoundness, 0.0f,
                    false);
            else
                SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.sndWin.Audio, _slot_manager.sSoundMnager.sndWin.fLoundness);



            // Only a real coin win darkens the symbols and shows marks and pay lines; a result
            // screen with no coins skips this step.
            if (_slot_manager._gain_coin > 0)
            {
                _slot_obj_manager.set_win_reel_bg(true);

                _slot_feature.OffAllSymbol();

                if (_slot_manager.eSpin == eSpinType.FREE_SPIN)
                {
                    _slot_free_spin.off_all_symbol(true);
                }
                else if (_slot_manager.eSpin == eSpinType.FEATURE_SPECIAL_REEL)
                {
                    _slot_feature.OffAllSymbol(true);
                }

                set_show_all_mark_disable(true, false);
                SetShowAllMark(true);
                SetAllPayLine(true);
            }

            if (_slot_manager.eSpin == eSpinType.RE_SPIN)
            {
                // Respin win boxes are turned off after the marks are shown.
                for (int i = 0; i < _win_symbol_l.Count; i++)
                {
                    if(_win_symbol_l[i].GetWinBox() != null)
                    {
                        _win_symbol_l[i].GetWinBox().SetActive(false);   
                    }
                }
            }
            // Small wins and five-of-a-kind show the gold animation between a one-second and a
            // two-second pause; larger win types play the big win animation instead.
            if (_e_slot_big_win_type == SLOT_BIG_WIN_TYPE.NONE || _e_slot_big_win_type == SLOT_BIG_WIN_TYPE.FIVE_OK_KIND)
            {
                _slot_manager.GameStatus = eSLGameStatus.SPIN_WIN_SEQUENCE;

                if (_slot_manager._gain_coin > 0)
                {
                    if (!_slot_manager.GetAutoSpin)
                        _slot_obj_manager.ChangeSpinBtn(SpinState.SPIN_GAIN_COIN);

                    yield return _wfs_1_0f;

                    SetWinAniGold(true, false, false);

                    yield return _wfs_2_0f;
                }
            }
            else
            {
                yield return _wfs_1_0f;
                yield return show_big_win_ani(0, 0);
                _slot_manager.GameStatus = eSLGameStatus.SPIN_WIN_SEQUENCE;

                if (!_slot_manager.GetAutoSpin)
                    _slot_obj_manager.ChangeSpinBtn(SpinState.SPIN_GAIN_COIN);
            }

            // The cycling pay line animation starts only outside respin, bonus and free spin, and
            // only without auto spin.
            if (!_slot_manager._is_on_re_spin && !_slot_manager._is_on_bonus && !_slot_manager._is_on_free_spin && !_slot_manager.GetAutoSpin) GainWinInterval();
        }

        // Started by name, so SpinEndInterval runs as its own coroutine and is not awaited here.
        StartCoroutine("SpinEndInterval");
    }

    protected override void RollReSpin()
    {
        SoundPlayer.Instance.PlayBgm(_slot_manager.sSoundMnager.SndBgmReSpin.Audio, _slot_manager.sSoundMnager.SndBgmReSpin.fLoundness);
        float fRollTime = 0;
        float fSartDelayTime = 0;
        float fAccumulationDelayTime = 0.0f;
        float fDelayTime = 0.0f;
        // Reels are scheduled only for the normal spin type.
        if (SpinParam.isTypeNormal)
            for (int i = 0; i < _reel_lines_arr.Length; i++)
            {
                fDelayTime = 0.0f;
                // A reel that does not roll in this respin reports its end immediately.
                if (!_slot_re_spin.spin_roll_on(i))
                {
                    EndReelLine(0);
                }
                else
                {
                    fDelayTime = _slot_re_spin.get_respin_chasing_time(i);
                    fSartDelayTime = SpinParam.fStartUpDelay * i;
                    // Each reel rolls longer than the one before by fSpinInterval plus all chasing
                    // delay so far: with fSpinTime 1, fSpinInterval 0.2 and a 0.5 delay on reel 0,
                    // reel 0 rolls 1.0 s and reel 1 rolls 1.7 s.
                    fRollTime = SpinParam.fSpinTime + SpinParam.fSpinInterval * i + fAccumulationDelayTime;
                    _reel_lines_arr[i].SetReelTurnParm(fSartDelayTime, fRollTime, SpinParam, fDelayTime);
                    _reel_lines_arr[i].SpinLine(true);
                    fAccumulationDelayTime += fDelayTime;
                }
            }
    }
    protected override void RollFreeSpin()
    {
        SoundPlayer.Instance.PlayBgm(_slot_manager.sSoundMnager.SndBgmFreeGameSpin.Audio, _slot_manager.sSoundMnager.SndBgmFreeGameSpin.fLoundness);

        float fRollTime = 0;
        float fSartDelayTime = 0;
        float fAccumulationDelayTime = 0.0f;
        float fDelayTime = 0.0f;
        if (SpinParam.isTypeNormal)
            for (int i = 0; i < _reel_lines_arr.Length; i++)
            {
                // The thrill time of each reel delays every later reel, in the same way as in
                // RollReSpin.
                fDelayTime = GetThrillTime(i);

                fSartDelayTime = SpinParam.fStartUpDelay * i;
                fRollTime = SpinParam.fSpinTime + SpinParam.fSpinInterval * i + fAccumulationDelayTime;
                _reel_lines_arr[i].SetReelTurnParm(fSartDelayTime, fRollTime, SpinParam, fDelayTime);
                fAccumulationDelayTime += fDelayTime;
                _reel_lines_arr[i].SpinLine(false);


            }
        else
        {
            // Otherwise reels spin in groups: in step i, reel j starts when arrNSpecialType[j]
            // equals i + 1, so the values {1, 1, 2} spin reels 0 and 1 first and reel 2 one
            // interval later.
            for (int i = 0; i < SpinParam.nReelIntervalCount; i++)
            {
                fSartDelayTime = SpinParam.fStartUpDelay * i;
                fRollTime = SpinParam.fSpinTime + SpinParam.fSpinInterval * i;
                for (int j = 0; j < SpinParam.arrNSpecialType.Length; j++)
                {
                    if (SpinParam.arrNSpecialType[j] != i + 1)
                        continue;
                    _reel_lines_arr[j].SetReelTurnParm(fSartDelayTime, fRollTime, SpinParam, 0.0f);
                    _reel_lines_arr[j].SpinLine(false);
                }
            }
        }

    }

    /// <summary>
    /// win ani action.
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator WinAniSequence()
    {
        // With fewer than two pay lines nothing cycles, and the lines stay as check_reel_end left
        // them.
        if (_pay_line_data_l.Count < 2)
            yield break;

        for (int nLineIndex = 0; nLineIndex < _pay_line_data_l.Count; nLineIndex++)
        {
            SetShowAllMark(false);
            set_show_all_mark_disable(true, false);

            for (int i = 0; i < _reel_lines_arr.Length; i++)
            {
                // byte.MaxValue marks a reel that has no symbol on this pay line.
                if (_pay_line_data_l[nLineIndex][i] == byte.MaxValue)
                    continue;
                _reel_lines_arr[i].get_show_symbol(_pay_line_data_l[nLineIndex][i])
                    .set_win_eff(true);
            }
            // Each line stays highlighted for two seconds.
            yield return wfs2_0f;
        }

        // After the last line the marks are cleared and then all of them are shown again.
        SetShowAllMark(false);
        set_show_all_mark_disable(true, false);

        SetShowAllMark(true);
    }

    private void GainWinInterval()
    {
        if (_slot_manager.eSpin == eSpinType.NORMAL && !_slot_manager._is_on_re_spin) StartCoroutine("WinAniSequence");


    }

    public override byte[] get_pay_line_data(int _nWinPayLineIndex, uint _nWinPayLineCount)
    {
        return sSlotPayLine.GetPayLineData(_nWinPayLineIndex, _nWinPayLineCount);
    }

    protected override IEnumerator ShowAllScatter()
    {
        // Timeline: 0.2 s wait, background on, 1 s wait, sound and win effects, 1.97 s wait,
        // effects and background off, then the middle object for 1.97 s.
        yield return new WaitForSeconds(0.2f);
        SetSpecialSymbolBackGround(true);
        yield return new WaitForSeconds(1);
        SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.sndSpecialWinScatter.Audio, _slot_manager.sSoundMnager.sndSpecialWinScatter.fLoundness);

        for (int i = 0; i < _scatter_symbol_l.Count; i++)
        {
            _scatter_symbol_l[i].set_win_eff(true, false);
        }

        yield return new WaitForSeconds(1.97f);

        for (int i = 0; i < _scatter_symbol_l.Count; i++)
        {
            _scatter_symbol_l[i].set_win_eff(false, true);
        }

        SetSpecialSymbolBackGround(false);

        if (goWinScatterMiddle != null)
        {
            goWinScatterMiddle.SetActive(true);
        }

        yield return new WaitForSeconds(1.97f);

        if (goWinScatterMiddle != null)
        {
            goWinScatterMiddle.SetActive(false);
        }
    }

    protected override IEnumerator ShowAllBonus()
    {
        // Same timeline as ShowAllScatter, with the bonus sound and an extra sound when the middle
        // object exists.
        yield return new WaitForSeconds(0.2f);
        SetSpecialSymbolBackGround(true);
        yield return new WaitForSeconds(1);
        SoundPlayer.Instance.play_sound(_slot_manager.sSoundMnager.sndSpecialWinBonus);
        for (int i = 0; i < bonus_symbol_l.Count; i++)
        {
            bonus_symbol_l[i].set_win_eff(true, false);
        }

        yield return new WaitForSeconds(1.97f);

        for (int i = 0; i < bonus_symbol_l.Count; i++)
        {
            bonus_symbol_l[i].set_win_eff(false, true);
        }

        SetSpecialSymbolBackGround(false);

        if (goWinBonusMiddle != null)
        {
            goWinBonusMiddle.SetActive(true);

            SoundPlayer.Instance.play_sound(_slot_manager.sSpecialSnd.liEgyptBigWheelsndParm[0]);
        }

        yield return new WaitForSeconds(1.97f);

        if (goWinBonusMiddle != null)
        {
            goWinBonusMiddle.SetActive(false);
        }
    }

    protected override float CheckSpecialThrillTime(int _nReelIndex, int _nChasingType = -1)
    {
        // Only the fifth reel gets extra thrill time, and only when exactly four id-51 symbols sit
        // on the visible rows of the first four reels; three or five give no extra time.
        if (_nReelIndex == 4)
        {
            int nScattorJackpotCount = 0;
            for (int i = 0; i < 4; ++i)
            {
                for (int j = 0; j < bShowOneReelSymbolCnt; j++)
                {
                    if (_reel_lines_arr[i].get_result_symbol_id()[j] == 51)
                    {
                        nScattorJackpotCount += 1;
                    }
                }
            }

            if (nScattorJackpotCount == 4) /// 릴 체인징 시간으로 설정.
            {
                return 2.4f;
            }
            else
            {
                return 0.0f;
            }
        }
        else
        {
            return 0.0f;
        }
    }

    protected override IEnumerator SpinEndInterval()
    {
        // The guard makes any second start of this coroutine in the same spin exit at once.
        if (roll_end)
            yield break;
        roll_end = true;
        /// 연출할 프리스핀 값을 배팅하고 
        set_win_text_to_free_spin();

        if (_slot_manager._gain_coin > 0 || _slot_manager.isShowRespinResut || _slot_manager.isShowFreeSpinResult)
        {
            SetWinGold();
            // The free spin result path waits two seconds only after a coin win, moves the bonus
            // panel, then runs any pending bonus game.
            if (_slot_manager.eSpin == eSpinType.FREE_SPIN && _slot_manager.isShowFreeSpinResult)
            {
                if (_slot_manager._gain_coin > 0)
                {
                    yield return _wfs_2_0f;
                }

                yield return _bonus_panel.event_bonus_move(_slot_manager.eSpin, _slot_manager._is_on_bonus);

                // 보너스 게임 시작
                bool is_bonus = false;
                if (_slot_manager._is_on_bonus)
                {
                    is_bonus = true;
                    // Played here, so the flag is cleared and NextSpin does not start it again.
                    _slot_manager._is_on_bonus = false;
                    _slot_manager.get_send_packet.cs_PlayTypeNotify(0);

                    // The callback clears the local flag, and the loop below polls it once a
                    // second, so the result screen waits for the bonus game to finish.
                    _private_bonus_manager.StartBonusEvent(
                        delegate ()
                        {
                            is_bonus = false;
                        });
                }

                while( is_bonus )        {
                    yield return _wfs_1_0f;
                }

                // Set so that the bonus panel move below is skipped, since it already ran in this
                // branch.
                _is_free_spin_result = true;

                yield return _slot_free_spin.start_result_animation();

                // The free spin total, not this spin's gain, decides the big win shown after the
                // result animation.
                _e_slot_big_win_type = _slot_manager.CheckBigWinType(_slot_manager.lGainFreeSpinTotalMoney, true);

                if (get_slot_big_win_type != SLOT_BIG_WIN_TYPE.NONE)
                    yield return show_big_win_ani(_slot_manager.lGainFreeSpinTotalMoney, 0); // bignum으로 인하여 freeresult를 0으로 수정
            }
        }

        if(!_is_free_spin_result)
            yield return _bonus_panel.event_bonus_move(_slot_manager.eSpin, _slot_manager._is_on_bonus);

        // Reset so that the next spin's SpinEndInterval starts without it.
        _is_free_spin_result = false;

        _slot_manager.OnSpinEnd();
    }
    #endregion
}
