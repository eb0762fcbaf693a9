/*
 * Coordinates the reels of one slot through the end of a spin: CheckAbleRollEnd picks the path by
 * spin type, check_reel_end adds bonus gold, plays win sounds, marks and animates wins and any
 * five-of-a-kind or big-win show, and SpinEndInterval pays out respin and free-spin totals before
 * calling OnSpinEnd. Respin rolls drive the separate 15-cell reel set of HarlihRespinReelManager,
 * and cells that do not roll are reported ended at once. The reel_end and roll_end flags let each
 * end coroutine run once per result and are reset in CheckAbleRollEnd. A free-spin end that
 * arrives while a respin is on is deferred through _is_free_spin_end_result until the respin
 * result has been paid.
 */
using System;
using System.Collections;
using UnityEngine;
using core.foundation;
using BelraTia;

public class HarlihReelManager : ReelManager {
    /// <summary>
    /// Pay-line table created in Awake; get_pay_line_data only forwards to it.
    /// </summary>
    protected PayLine_3_5 sSlotPayLine;

    /// <summary>
    /// Used only to ask whether a free-spin round is in progress.
    /// </summary>
    private HarlihFreeSpin _private_free_spin_manager;
    /// <summary>
    /// Set when a free-spin result is due while a respin is running, so the respin's end can show
    /// it later; cleared once shown.
    /// </summary>
    private bool _is_free_spin_end_result;
    /// <summary>
    /// Owns the per-cell respin reels that RollReSpin starts by index.
    /// </summary>
    private HarlihRespinReelManager _respin_reel_manager;

    // 시간 조절 변수들
    private WaitForSeconds wfs2_0f = new WaitForSeconds(2.0f);


    /// <summary>
    /// Both scene objects are looked up once here, so they must be present when this Awake runs.
    /// </summary>
    private void Awake()
    {
        MustRegisterReel();

        sSlotPayLine = new PayLine_3_5();
        _respin_reel_manager = FindObjectOfType<HarlihRespinReelManager>();
        _private_free_spin_manager = FindObjectOfType<HarlihFreeSpin>();
    }

    /// <summary>
    /// Start-up board: 5 reels by 3 rows, every cell showing symbol 7.
    /// </summary>
    public override byte[,] get_first_reel()
    {
        return new byte[5, 3] { {7,7,7}, { 7, 7, 7 }, { 7, 7, 7 }, { 7, 7, 7 }, { 7, 7, 7} };
    }

    /// <summary>
    /// Clears both end guards for the new result and stores the end callback, then routes it: a
    /// respin calls it directly, a free spin hands it to the free-spin object, and the other types
    /// register wins first.
    /// </summary>
    protected override void CheckAbleRollEnd(Action ac_roll_event_)
    {
        roll_end = false;
        reel_end = false;
        acEndEvent = ac_roll_event_;

       if (_slot_manager.eSpin == eSpinType.RE_SPIN)
        {
            ac_roll_event_();
        }
        else if (_slot_manager.eSpin == eSpinType.FREE_SPIN)
        {
            _slot_free_spin.EndRollPrev(acEndEvent);
        }
        else if (_slot_manager.eSpin == eSpinType.FEATURE_SPECIAL_REEL)
        {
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
        // The reel_end guard keeps this to one run per result.
        if (reel_end)
        {
            yield break;
        }

        reel_end = true;
        // Bonus gold is added to the win before the big-win type is judged, so it can raise the
        // tier.
        _slot_manager._gain_coin += _slot_manager._bonus_gold;
        _e_slot_big_win_type = _slot_manager.CheckBigWinType(_slot_manager._gain_coin);

        // Feature spins wait for the feature's own end check before the five-of-a-kind display.
        if (_slot_manager.eSpin == eSpinType.FEATURE_SPECIAL_REEL)
        {
            yield return _slot_feature.CheckReelEnd();
        }

        if (_e_slot_big_win_type == SLOT_BIG_WIN_TYPE.FIVE_OK_KIND)
        {
            ins_five_of_kind(-1);

            // The display stays for whatever _five_of_kind_time holds; if it is already zero the
            // loop is skipped.
            while (_five_of_kind_time > 0f)
            {
                _five_of_kind_time -= Time.deltaTime;
                yield return null;
            }

            _slot_obj_manager.show_five_of_kind(false);
        }

        // Win handling also runs with no coins when a respin or free-spin result is due, so those
        // rounds still get a sound and the win sequence.
        if (_slot_manager._gain_coin > 0ul || _slot_manager.isShowRespinResut || _slot_manager.isShowFreeSpinResult)
        {
            // 사운드테스트
            if (_slot_manager.eSpin == eSpinType.NORMAL)
            {
                CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndWin.Audio, _slot_manager.sSoundMnager.sndWin.fLoundness);
            }
            else if (_slot_manager.eSpin == eSpinType.RE_SPIN)
            {
                CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndReSpinWin.Audio, _slot_manager.sSoundMnager.sndReSpinWin.fLoundness);
            }
            else if (_slot_manager.eSpin == eSpinType.FEATURE_SPECIAL_REEL)
            {
                CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndFeatureSpinWin.Audio, _slot_manager.sSoundMnager.sndFeatureSpinWin.fLoundness);
            }
            else
            {
                CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndWin.Audio, _slot_manager.sSoundMnager.sndWin.fLoundness);
            }

            // Only coin wins light the win background, turn off the other symbols and show all
            // marks and pay lines.
            if (_slot_manager._gain_coin > 0ul)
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

                // 심볼 이펙트 - 프리 스핀 사운드
                if (_slot_manager.eSpin == eSpinType.FREE_SPIN)
                {
                    bool isWildWin = false;
                    // Any win symbol with id 42 or above sets the flag; the sound below plays once
                    // however many match.
                    for(int valueIndex = 0; valueIndex < _win_symbol_l.Count; ++valueIndex)
                    {
                        if(42 > _win_symbol_l[valueIndex].get_symbol_id)
                        {
                            continue;
                        }

                        isWildWin = true;
                    }

                    if (isWildWin == true)
                    {
                        CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.SubSound[11]);
                    }
                }
            }

            // In a respin, the win boxes of win symbols are hidden; symbols without a box are
            // skipped.
            if(_slot_manager.eSpin == eSpinType.RE_SPIN)
            {
                for(int valueIndex = 0; valueIndex < _win_symbol_l.Count; ++valueIndex)
                {
                    if (_win_symbol_l[valueIndex].GetWinBox() != null)
                    {
                        _win_symbol_l[valueIndex].GetWinBox().SetActive(false);
                    }
                }

            }

            // For no big win or five-of-a-kind, a coin win waits one second, shows the gold
            // count-up, then waits two more; higher tiers run the big-win animation instead.
            if (_e_slot_big_win_type == SLOT_BIG_WIN_TYPE.NONE || _e_slot_big_win_type == SLOT_BIG_WIN_TYPE.FIVE_OK_KIND )
            {
                _slot_manager.GameStatus = eSLGameStatus.SPIN_WIN_SEQUENCE;

                if (_slot_manager._gain_coin > 0ul)
                {
                    if (!_slot_manager.GetAutoSpin)
                    {
                        // In manual play the spin button becomes STOP during the win sequence;
                        // auto spin leaves it as is.
                        _slot_obj_manager.ChangeSpinBtn((int)eSpinBtnType.STOP);
                    }

                    yield return _wfs_1_0f;
                    SetWinAniGold(true);
                    yield return _wfs_2_0f;
                }
            }
            else
            {
                yield return _wfs_1_0f;
                yield return show_big_win_ani(0ul, 0ul);
                _slot_manager.GameStatus = eSLGameStatus.SPIN_WIN_SEQUENCE;
                if (!_slot_manager.GetAutoSpin)
                {
                    _slot_obj_manager.ChangeSpinBtn((int)eSpinBtnType.STOP);
                }
            }

            // The looping line-by-line display starts only in manual play outside respin, bonus
            // and free spin.
            if (!_slot_manager._is_on_re_spin && !_slot_manager._is_on_bonus && !_slot_manager._is_on_free_spin
                && !_slot_manager.GetAutoSpin)
            {
                GainWinInterval();
            }
        }

        // Reached even with no win, so every result goes on to SpinEndInterval.
        StartCoroutine("SpinEndInterval");
    }

    /// <summary>
    /// Starts the respin board: switches to the respin music and, for a normal spin type, walks the
    /// 15 cells reel by reel; each rolling cell gets a longer spin time, and each held cell is
    /// reported ended at once.
    /// </summary>
    protected override void RollReSpin()
    {
        CSingleton<SoundPlayer>.Instance.PlayBgm(_slot_manager.sSoundMnager.SndBgmReSpin.Audio, _slot_manager.sSoundMnager.SndBgmReSpin.fLoundness);

        float fStartDelay = 0;
        float fSpinTime = 0;
        float fAddTime = 0;
        float fSpinThrillTime = 0f;

        if (SpinParam.isTypeNormal)
        {
            int addReelIdx = 0;
            int idxNum = 0;
            for (int row = 0; row < 5; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    // Cells are numbered row by row across 5 reels: reel 2, row 1 is 1*5+2 = 7,
                    // and the loops visit 0, 5, 10, 1, 6 and so on.
                    idxNum = col * 5 + row;
                    fSpinThrillTime = 0f;

                    if (!_slot_re_spin.spin_roll_on(idxNum))
                    {
                        // A cell that does not roll ends at once, passing the same 15 the respin
                        // reels pass when they stop.
                        EndReelLine(15);
                    }
                    else
                    {
                        fSpinThrillTime = 0f;
                        fStartDelay = 0f;
                        // Only rolling cells advance addReelIdx, so stop times step by
                        // fSpinInterval over rolling cells alone: the third rolling cell gets
                        // fSpinTime + 2 * fSpinInterval.
                        fSpinTime = SpinParam.fSpinTime + (SpinParam.fSpinInterval * addReelIdx) + fAddTime;
                        _respin_reel_manager.get_reel()[idxNum].SetReelTurnParm(fStartDelay, fSpinTime, SpinParam, fSpinThrillTime);
                        _respin_reel_manager.get_reel()[idxNum].SpinLine(true);

                        fAddTime += fSpinThrillTime;
                        addReelIdx++;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Free-spin roll: plays its music; for a normal type each reel starts fStartUpDelay later and
    /// spins fSpinInterval longer than the one before, plus all earlier thrill times, so a thrill
    /// on one reel delays every later stop.
    /// </summary>
    protected override void RollFreeSpin()
    {
        CSingleton<SoundPlayer>.Instance.PlayBgm(_slot_manager.sSoundMnager.SndBgmFreeGameSpin.Audio,
            _slot_manager.sSoundMnager.SndBgmFreeGameSpin.fLoundness);

        float fStartDelay = 0;
        float fSpinTime = 0;
        float fAddTime = 0;
        float fSpinThrillTime = 0f;

        if (SpinParam.isTypeNormal)
        {
            for (int valueIndex = 0; valueIndex < _reel_lines_arr.Length; ++valueIndex)
            {
                fSpinThrillTime = GetThrillTime(valueIndex);
                fStartDelay = ((SpinParam.fStartUpDelay * valueIndex));
                fSpinTime = SpinParam.fSpinTime + (SpinParam.fSpinInterval * valueIndex) + fAddTime;
                _reel_lines_arr[valueIndex].SetReelTurnParm(fStartDelay, fSpinTime, SpinParam, fSpinThrillTime);
                fAddTime += fSpinThrillTime;
                _reel_lines_arr[valueIndex].SpinLine(false);
            }
        }
        else
        {
            // Special type: a reel whose arrNSpecialType entry is n starts in group n; for example
            // {1,1,2,2,3} starts reels 0 and 1 together, 2 and 3 one step later, and reel 4 two
            // steps later. Only nReelIntervalCount groups are started, and no thrill time is
            // passed.
            for (int valueIndex = 0; valueIndex < SpinParam.nReelIntervalCount; ++valueIndex)
            {
                fStartDelay = SpinParam.fStartUpDelay * valueIndex;
                fSpinTime = SpinParam.fSpinTime + (SpinParam.fSpinInterval * valueIndex);

                for (int intervalIndex = 0; intervalIndex < SpinParam.arrNSpecialType.Length; ++intervalIndex)
                {
                    if (SpinParam.arrNSpecialType[intervalIndex] == valueIndex + 1)
                    {
                        _reel_lines_arr[intervalIndex].SetReelTurnParm(fStartDelay, fSpinTime, SpinParam);
                        _reel_lines_arr[intervalIndex].SpinLine(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows each winning pay line in turn for two seconds, marking its symbols, then shows all
    /// marks again; with fewer than two lines there is nothing to cycle.
    /// </summary>
    protected override IEnumerator WinAniSequence()
    {
        if (_pay_line_data_l.Count < 2)
        {
            yield break;
        }

        for (int lineIndex = 0; lineIndex < _pay_line_data_l.Count; ++lineIndex)
        {
            SetShowAllMark(false);
            set_show_all_mark_disable(true, false);

            for (int reelIndex = 0; reelIndex < _reel_lines_arr.Length; ++reelIndex)
            {
                // Entries of 255 are skipped; any other entry is used as the row index on that
                // reel.
                if (_pay_line_data_l[lineIndex][reelIndex] == 255)
                {
                    continue;
                }

                _reel_lines_arr[reelIndex].get_show_symbol(_pay_line_data_l[lineIndex][reelIndex]).set_win_eff(true, true);
            }

            yield return wfs2_0f;
        }

        SetShowAllMark(false);
        set_show_all_mark_disable(true, false);
        SetShowAllMark(true);
    }

    /// <summary>
    /// Only normal spins outside a respin get the line-by-line display.
    /// </summary>
    private void GainWinInterval()
    {
        if (_slot_manager.eSpin == eSpinType.NORMAL && !_slot_manager._is_on_re_spin)
        {
            StartCoroutine("WinAniSequence");
        }
    }

    public override byte[] get_pay_line_data(int _nWinPayLineIndex, uint _nWinPayLineCount)
    {
        return sSlotPayLine.GetPayLineData(_nWinPayLineIndex, _nWinPayLineCount);
    }

    /// <summary>
    /// Scatter showcase: background on, scatter win effects for about two seconds, then effects off
    /// and the middle banner for about two seconds, about 5.1 s in all (0.2 + 1.0 + 1.97 + 1.97).
    /// </summary>
    protected override IEnumerator ShowAllScatter()
    {
        yield return new WaitForSeconds(0.2f);
        SetSpecialSymbolBackGround(true);
        yield return new WaitForSeconds(1.0f);
        CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndSpecialWinScatter.Audio, _slot_manager.sSoundMnager.sndSpecialWinScatter.fLoundness);

        for (int i = 0; i < _scatter_symbol_l.Count; ++i)
        {
            _scatter_symbol_l[i].set_win_eff(true);
        }

        yield return new WaitForSeconds(1.97f);

        for (int i = 0; i < _scatter_symbol_l.Count; ++i)
        {
            _scatter_symbol_l[i].set_win_eff(false, true);
        }

        SetSpecialSymbolBackGround(false);

        // The middle banner is optional; a null reference only skips it.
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

    /// <summary>
    /// Same timing as ShowAllScatter for the bonus symbols, with an extra sound when the bonus
    /// banner exists.
    /// </summary>
    protected override IEnumerator ShowAllBonus()
    {
        yield return new WaitForSeconds(0.2f);
        SetSpecialSymbolBackGround(true);
        yield return new WaitForSeconds(1.0f);
        CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndSpecialWinBonus);

        for (int index = 0; index < bonus_symbol_l.Count; ++index)
        {
            bonus_symbol_l[index].set_win_eff(true);
        }

        yield return new WaitForSeconds(1.97f);

        for (int index = 0; index < bonus_symbol_l.Count; ++index)
        {
            bonus_symbol_l[index].set_win_eff(false, true);
        }

        SetSpecialSymbolBackGround(false);

        if (goWinBonusMiddle != null)
        {
            goWinBonusMiddle.SetActive(true);
            CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSpecialSnd.liEgyptBigWheelsndParm[0]);
        }

        yield return new WaitForSeconds(1.97f);

        if (goWinBonusMiddle != null)
        {
            goWinBonusMiddle.SetActive(false);
        }
    }

    /// <summary>
    /// Only reel index 4 can get a thrill: 2.4 s when exactly four id-51 symbols show across reels
    /// 0 to 3, counting every shown row; three or five give none.
    /// </summary>
    protected override float CheckSpecialThrillTime(int _nReelIndex, int _nChasingType = -1)
    {
        if (_nReelIndex != 4)
        {
            return 0f;
        }

        int bonusCnt = 0;

        for (int reelIndex = 0; reelIndex < 4; ++reelIndex)
        {
            for (int idx = 0; idx < bShowOneReelSymbolCnt; ++idx)
            {
                if (51 != _reel_lines_arr[reelIndex].get_result_symbol_id()[idx])
                {
                    continue;
                }

                ++bonusCnt;
            }
        }

        if (4 == bonusCnt)
        {
            return 2.4f;
        }

        return 0f;
    }

    protected override IEnumerator SpinEndInterval()
    {
        // The roll_end guard keeps this to one run per result; past it, every path ends with
        // OnSpinEnd.
        if (roll_end)
        {
            yield break;
        }

        roll_end = true;

        set_win_text_to_free_spin();
        if (_slot_manager._gain_coin > 0ul || _slot_manager.isShowRespinResut || _slot_manager.isShowFreeSpinResult)
        {
            SetWinGold();

            // Respin result: the counter is cleared and the result animation plays before any
            // payout.
            if (_slot_manager.eSpin == eSpinType.RE_SPIN && _slot_manager.isShowRespinResut)
            {
                _slot_manager._re_spin_cnt = 0;
                yield return _slot_re_spin.start_result_animation();

                // Outside a free-spin round, the respin win gets its own big-win check and goes
                // straight to credits; within one it joins the free-spin total.
                if (!_private_free_spin_manager.check_is_free_spin_round())
                {
                    _e_slot_big_win_type = _slot_manager.CheckBigWinType(_slot_manager.lGainReSpinMoney, true);

                    if (SLOT_BIG_WIN_TYPE.NONE != get_slot_big_win_type)
                    {
                        yield return show_big_win_ani(_slot_manager.lGainReSpinMoney, 0ul);
                    }
                }
                if (!_private_free_spin_manager.check_is_free_spin_round())
                {
                    _slot_manager._my_coin += _slot_manager.lGainReSpinMoney;
                    _slot_manager.lGainReSpinMoney = 0;
                    _slot_obj_manager.set_my_credit(_slot_manager._my_coin, false);
                }
                else
                {
                    // Inside a free-spin round, the respin win joins the on-screen total, and
                    // credits wait for the free-spin result.
                    _slot_manager.lGainFreeSpinTotalMoney += _slot_manager.lGainReSpinMoney;
                    _slot_manager.lGainReSpinMoney = 0;
                    _slot_obj_manager.set_total_win(_slot_manager.lGainFreeSpinTotalMoney);

                    yield return new WaitForSeconds(2.0f);

                    // A free-spin end deferred while the respin ran is shown now, then the whole
                    // total is credited and cleared.
                    if (_is_free_spin_end_result)
                    {
                        _is_free_spin_end_result = false;
                        _slot_manager.isShowFreeSpinResult = true;
                        yield return event_win_free_spin_result();

                        _slot_manager._my_coin += _slot_manager.lGainFreeSpinTotalMoney;
                        _slot_obj_manager.set_my_credit(_slot_manager._my_coin, false);
                        _slot_manager.lGainFreeSpinTotalMoney = 0;
                    }
                }
            }
            else if (_slot_manager.eSpin == eSpinType.FREE_SPIN || _slot_manager.isShowFreeSpinResult)
            {
                if (_slot_manager._gain_coin > 0ul)
                {
                    // A coin win stays on screen for two seconds before the free-spin result.
                    yield return wfs2_0f;
                }

                if (_slot_manager.isShowFreeSpinResult)
                {
                    // Remembers a free-spin end so it survives if a respin is still running.
                    _is_free_spin_end_result = _slot_manager.isShowFreeSpinResult;
                }

                // With no respin running, the result shows now and the deferred flag is cleared;
                // otherwise the visible result flag is dropped and the respin path shows it later.
                if (!_slot_manager._is_on_re_spin && _slot_manager.isShowFreeSpinResult)
                {
                    yield return event_win_free_spin_result();
                    _is_free_spin_end_result = false;
                }
                else
                {
                    _slot_manager.isShowFreeSpinResult = false;
                }
            }
        }

        _slot_manager.OnSpinEnd();
    }

    /// <summary>
    /// Plays the free-spin result animation, then judges the big-win tier on the free-spin total
    /// and plays the big-win show if there is one; it adds no credits itself.
    /// </summary>
    private IEnumerator event_win_free_spin_result()
    {
        yield return _slot_free_spin.start_result_animation();

        _e_slot_big_win_type = _slot_manager.CheckBigWinType(_slot_manager.lGainFreeSpinTotalMoney, true);

        if (SLOT_BIG_WIN_TYPE.NONE != get_slot_big_win_type)
        {
            yield return show_big_win_ani(_slot_manager.lGainFreeSpinTotalMoney, 0ul);
        }
    }

    /// <summary>
    /// Moves the first queued result index array into arrBSymbolResultIndex and removes it from the
    /// queue, which must not be empty.
    /// </summary>
    public void private_register_symbol()
    {
        arrBSymbolResultIndex = liBSymbolResultIndex[0];
        liBSymbolResultIndex.RemoveAt(0);
    }
}
