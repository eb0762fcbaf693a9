/*
 * Drives the reel phase of a slot laid out as five reels: it starts reels for respin and free spin
 * with staggered timing. Once the reels stop, it turns positions flagged in a bitmask into wild
 * overlay symbols, collects the winning symbols along pay lines, and plays the win, big-win and
 * five-of-a-kind presentation before starting the spin-end coroutine. The mask is stored by
 * set_transformation_wild_symbol_bit and read in check_chagne_data. That method fills the shared
 * list of shown wilds and the per-reel flags that set_transformation_wild_symbol,
 * show_unicorn_eff, transform_register_symbol_win and WinAniSequence all depend on. Each pay-line
 * position resolves either to an active wild overlay or to the reel's own shown symbol, and
 * off_transformation_wild_symbol hides the overlays and empties the shared list.
 */
using core.foundation;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reel manager that adds wild overlays on top of the base reel behaviour, plus two pay-line tables
/// for the 3-row and 6-row layouts.
/// </summary>
public class MumuReelManager : ReelManager
{
    protected PayLine_3_5 sSlotPayLine;
    protected PayLine_6_5 _pay_line_6_5;

    /// <summary>
    /// Serializable holder so the inspector can assign one array of overlay symbols per reel.
    /// </summary>
    [System.Serializable]
    private class show_wild_symbol
    {
        /// <summary>
        /// Indexed by row plus an offset: 3-row spins use entries 3 to 5 and other spins use 0 to
        /// 5, so each reel needs at least six entries.
        /// </summary>
        public MumuSymbol[] arr_symbol;
    }

    [SerializeField]
    private show_wild_symbol[] _arr_wild_symbol;
    /// <summary>
    /// One line effect per reel, switched on for every reel that received a transformed wild.
    /// </summary>
    [SerializeField]
    private GameObject[] _arr_go_wild_line_win_eff;
    /// <summary>
    /// Bit (row * 5 + reel) marks a position to become wild. Zero means no transformation, and the
    /// value is kept until the next call to set_transformation_wild_symbol_bit.
    /// </summary>
    private ulong _transformation_wild_bit = 0;

    [SerializeField]
    private GameObject[] _arr_go_wild_white_unicorn;
    [SerializeField]
    private GameObject[] _arr_go_wild_gold_unicorn;
    /// <summary>
    /// Only entries 1 and 3 are used, to clear box mark effects before the unicorn effect plays.
    /// </summary>
    [SerializeField]
    private MumuReelLine[] _arr_private_reel_line;
    [SerializeField]
    private GameObject _go_unicorn_bg;

    /// <summary>
    /// Cached wait, reused for every pay line shown in WinAniSequence instead of allocating one per
    /// step.
    /// </summary>
    WaitForSeconds wfs2_0f = new WaitForSeconds(2f);
    /// <summary>
    /// Overlay symbols shown for the current result. It is rebuilt by check_chagne_data and emptied
    /// by off_transformation_wild_symbol.
    /// </summary>
    List<MumuSymbol> _li_show_transformation_wild_symbol = new List<MumuSymbol>();
    /// <summary>
    /// Per-reel flag, set when at least one position on that reel turns wild. It picks the unicorn
    /// effects and the line effects.
    /// </summary>
    bool[] _arr_is_change_to_wild_line_index = new bool[5];

    void Awake()
    {
        // The base registration runs first, before both pay-line tables are created for
        // get_pay_line_data.
        MustRegisterReel();

        sSlotPayLine = new PayLine_3_5();
        _pay_line_6_5 = new PayLine_6_5();
    }

    public override byte[,] get_first_reel()
    {
        // Five rows of three, with every cell holding 42.
        byte[,] arrFisrtReel = new byte[,]  {           {42, 42, 42},
                                                        {42, 42, 42},
                                                        {42, 42, 42},
                                                        {42, 42, 42},
                                                        {42, 42, 42}, };
        return arrFisrtReel;
    }


    protected override void CheckAbleRollEnd(Action _acRollEndEvent)
    {
        // Both flags are reset so that check_reel_end runs its body once for this roll.
        roll_end = false;
        reel_end = false;
        acEndEvent = _acRollEndEvent;

        // Respin hands each reel's result symbols to the respin handler along with the callback,
        // and free spin defers to the free-spin handler. In all other cases, wins are registered
        // and the callback fires at once.
        if (_slot_manager.eSpin == eSpinType.RE_SPIN)
        {
            for (int i = 0; i < _reel_lines_arr.Length; i++)
            {
                _slot_re_spin.save_respin_type_symbol(i, _reel_lines_arr[i].get_result_symbol_id(), SpinParam.arrNFeatureId, acEndEvent);
            }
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
        // Guard so that repeated calls for the same roll return at once and only the first one
        // runs.
        if (reel_end == true)
        {
            yield break;
        }
        else
        {
            reel_end = true;
        }

        // Bonus gold is added before the big-win class is computed, so the bonus counts toward the
        // threshold.
        _slot_manager._gain_coin += _slot_manager._bonus_gold;

        _e_slot_big_win_type = _slot_manager.CheckBigWinType(_slot_manager._gain_coin);

        // The wild overlays must be active before transform_register_symbol_win runs, because that
        // method checks activeSelf to choose between overlay and reel symbol.
        yield return set_transformation_wild_symbol(true);

        transform_register_symbol_win();

        if (_slot_manager.eSpin == eSpinType.FEATURE_SPECIAL_REEL)
        {
            yield return _slot_feature.CheckReelEnd();
        }


        if (_e_slot_big_win_type == SLOT_BIG_WIN_TYPE.FIVE_OK_KIND)
        {
            ins_five_of_kind();
            // Counts down by frame time, so the five-of-a-kind display lasts about
            // _five_of_kind_time seconds whatever the frame rate.
            while (_five_of_kind_time > 0.0f)
            {
                _five_of_kind_time -= Time.deltaTime;
                yield return null;
            }
            _slot_obj_manager.show_five_of_kind(false);
        }

        if (_slot_manager._gain_coin > 0 || _slot_manager.isShowRespinResut == true || _slot_manager.isShowFreeSpinResult == true) // respin 일때도 보여준다
        {
            if (_slot_manager.eSpin == eSpinType.NORMAL)
            {
                CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndWin.Audio,
                                                            _slot_manager.sSoundMnager.sndWin.fLoundness);
            }
            else if (_slot_manager.eSpin == eSpinType.RE_SPIN)
            {
                CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndReSpinWin.Audio,
                                                            _slot_manager.sSoundMnager.sndReSpinWin.fLoundness);
            }
            else if (_slot_manager.eSpin == eSpinType.FEATURE_SPECIAL_REEL)
            {
                CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndFeatureSpinWin.Audio,
                                                            _slot_manager.sSoundMnager.sndFeatureSpinWin.fLoundness);
            }
            else
            {
                CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndWin.Audio,
                                                            _slot_manager.sSoundMnager.sndWin.fLoundness);
            }

            // With coins won, every symbol is dimmed and then marks and pay lines are redrawn, so
            // only the winning positions stand out. The transformed wilds are dimmed the same way.
            if (_slot_manager._gain_coin > 0)
            {
                _slot_obj_manager.set_win_reel_bg(true);
                _slot_feature.OffAllSymbol();

                if (_slot_manager.eSpin == eSpinType.FREE_SPIN)
                {
                    _slot_free_spin.off_all_symbol();
                }
                else if (_slot_manager.eSpin == eSpinType.FEATURE_SPECIAL_REEL)
                {
                    _slot_feature.OffAllSymbol();

                }

                set_show_all_mark_disable(true);
                for (int i = 0; i < _li_show_transformation_wild_symbol.Count; i++)
                {
                    _li_show_transformation_wild_symbol[i].set_show_disable_img(true);
                }
                SetShowAllMark(true);
                SetAllPayLine(true);
            }

            // On respin, the win boxes of collected win symbols are hidden.
            if (_slot_manager.eSpin == eSpinType.RE_SPIN)
            {
                for (int nIndex = 0; nIndex < _win_symbol_l.Count; nIndex++)
                {
                    if (_win_symbol_l[nIndex].GetWinBox() != null)
                        _win_symbol_l[nIndex].GetWinBox().SetActive(false);
                }
            }

            // An ordinary win or a five-of-a-kind win goes straight to the win sequence with the
            // gold animation. Any other big-win class plays the big-win animation first.
            if (_e_slot_big_win_type == SLOT_BIG_WIN_TYPE.NONE || _e_slot_big_win_type == SLOT_BIG_WIN_TYPE.FIVE_OK_KIND)
            {
                _slot_manager.GameStatus = eSLGameStatus.SPIN_WIN_SEQUENCE;

                if (_slot_manager._gain_coin > 0)
                {
                    if (_slot_manager.GetAutoSpin == false)
                    {
                        _slot_obj_manager.ChangeSpinBtn(SpinState.SPIN_GAIN_COIN);
                    }
                    yield return _wfs_1_0f;

                    SetWinAniGold(true, false);

                    yield return _wfs_2_0f;
                }
            }
            else
            {
                yield return _wfs_1_0f;

                yield return show_big_win_ani();
                _slot_manager.GameStatus = eSLGameStatus.SPIN_WIN_SEQUENCE;

                if (_slot_manager.GetAutoSpin == false)
                {
                    _slot_obj_manager.ChangeSpinBtn(SpinState.SPIN_GAIN_COIN);
                }
            }

            // Cycling of individual pay lines only starts outside respin, bonus and free spin, and
            // never under auto spin.
            if (_slot_manager._is_on_re_spin == false && _slot_manager._is_on_bonus == false && _slot_manager._is_on_free_spin == false)
            {
                if (_slot_manager.GetAutoSpin == false)
                {
                    GainWinInterval();
                }
            }
        }
        // Runs on every path that gets past the guard, whether or not anything was won.
        StartCoroutine("SpinEndInterval");
    }

    protected override void RollReSpin()
    {
        CSingleton<SoundPlayer>.Instance.PlayBgm(_slot_manager.sSoundMnager.SndBgmReSpin.Audio,
                                                _slot_manager.sSoundMnager.SndBgmReSpin.fLoundness,
                                                true);
        // The stop time of each reel adds the chasing time of every earlier reel. For example,
        // with fSpinTime 1, fSpinInterval 0.2 and 0.5 chasing on reel 0, reel 1 gets 1 + 0.2 + 0.5
        // = 1.7.
        float totalTime = 0.0f;
        float startUpDelay = 0.0f;
        float accumulateTime = 0.0f;

        float respinChasingTime = 0.0f;

        if (SpinParam.isTypeNormal)
        {
            for (int i = 0; i < _reel_lines_arr.Length; i++)
            {
                respinChasingTime = 0.0f;
                // A reel the respin handler keeps still is ended at once and skipped, so it adds
                // no chasing time.
                if (_slot_re_spin.spin_roll_on(i) == false)
                {
                    EndReelLine(0);
                    continue;
                }
                respinChasingTime = _slot_re_spin.get_respin_chasing_time(i);
                
                startUpDelay = SpinParam.fStartUpDelay * i;
                totalTime = SpinParam.fSpinTime + (SpinParam.fSpinInterval * i) + (accumulateTime);

                _reel_lines_arr[i].SetReelTurnParm(startUpDelay, totalTime, SpinParam, respinChasingTime);
                _reel_lines_arr[i].SpinLine(true);
                accumulateTime += respinChasingTime;
            }
        }
    }

    protected override void RollFreeSpin()
    {
        CSingleton<SoundPlayer>.Instance.PlayBgm(_slot_manager.sSoundMnager.SndBgmFreeGameSpin.Audio,
                                                _slot_manager.sSoundMnager.SndBgmFreeGameSpin.fLoundness,
                                                true);

        float totalTime = 0.0f;
        float startUpDelay = 0.0f;

        // 스핀형태면 아래 스핀형태를 가지고 있어야함.
        float accumulateTime = 0.0f;
        float chasingTime = 0.0f;

        if (SpinParam.isTypeNormal)
        {
            for (int i = 0; i < _reel_lines_arr.Length; i++)
            {
                // Chasing time comes from GetThrillTime. For reel 4 this reaches
                // CheckSpecialThrillTime when the base class routes it there.
                chasingTime = GetThrillTime(i);

                startUpDelay = SpinParam.fStartUpDelay * i;
                totalTime = SpinParam.fSpinTime + (SpinParam.fSpinInterval * i) + (accumulateTime);

                _reel_lines_arr[i].SetReelTurnParm(startUpDelay, totalTime, SpinParam, chasingTime);

                accumulateTime += chasingTime;
                _reel_lines_arr[i].SpinLine(false);
            }
        }
        else
        {
            // Reels are started in groups: a reel starts in round n when its entry in
            // arrNSpecialType equals n + 1. A reel whose value is outside 1 to nReelIntervalCount
            // is not started here.
            for (int nSeqIndex = 0; nSeqIndex < SpinParam.nReelIntervalCount; nSeqIndex++)
            {
                startUpDelay = SpinParam.fStartUpDelay * nSeqIndex;
                totalTime = SpinParam.fSpinTime + (SpinParam.fSpinInterval * nSeqIndex);
                for (int nReelIndex = 0; nReelIndex < SpinParam.arrNSpecialType.Length; nReelIndex++)
                {
                    if (SpinParam.arrNSpecialType[nReelIndex] != (nSeqIndex + 1))
                        continue;

                    _reel_lines_arr[nReelIndex].SetReelTurnParm(startUpDelay, totalTime, SpinParam, 0);
                    _reel_lines_arr[nReelIndex].SpinLine(false);

                }
            }
        }
    }

    protected override IEnumerator WinAniSequence()
    {
        // With fewer than two winning lines there is nothing to cycle, so the highlight set in
        // check_reel_end stays.
        if (_pay_line_data_l.Count < 2)
            yield break;

        // Each line is shown alone for two seconds. All marks are dimmed, then each position on
        // the line lights its overlay wild if active, otherwise its reel symbol.
        for (int i = 0; i < _pay_line_data_l.Count; i++)
        {
            SetShowAllMark(false);

            set_show_all_mark_disable(true);
            for (int transforms_index = 0; transforms_index < _li_show_transformation_wild_symbol.Count; transforms_index++)
            {
                _li_show_transformation_wild_symbol[transforms_index].set_show_disable_img(true);
            }

            for (int j = 0; j < _reel_lines_arr.Length; j++)
            {
                // Entries equal to 255 are skipped and not looked up.
                if (_pay_line_data_l[i][j] == 255)
                    continue;

                // Unlike transform_register_symbol_win, this lookup always uses offset 3.
                if (_arr_wild_symbol[j].arr_symbol[_pay_line_data_l[i][j] + 3].gameObject.activeSelf)
                {
                    _arr_wild_symbol[j].arr_symbol[_pay_line_data_l[i][j] + 3].set_win_eff(true);
                }
                else
                {
                    _reel_lines_arr[j].get_show_symbol(_pay_line_data_l[i][j]).set_win_eff(true);
                }
            }
            yield return wfs2_0f;
        }

        // After the cycle, all marks are restored, the transformed wilds are undimmed and their
        // win effect plays.
        SetShowAllMark(false);

        set_show_all_mark_disable(true);

        for (int transforms_index = 0; transforms_index < _li_show_transformation_wild_symbol.Count; transforms_index++)
        {
            _li_show_transformation_wild_symbol[transforms_index].set_show_disable_img(false);
        }
        SetShowAllMark(true);
        for (int transforms_index = 0; transforms_index < _li_show_transformation_wild_symbol.Count; transforms_index++)
        {
            _li_show_transformation_wild_symbol[transforms_index].set_win_eff(true);
        }
    }

    void GainWinInterval()
    {
        // NORMAL only. Free spin, feature reels and active respin never cycle lines.
        if (_slot_manager.eSpin == eSpinType.NORMAL && _slot_manager._is_on_re_spin == false)
        {
            StartCoroutine("WinAniSequence");
        }
    }

    public override byte[] get_pay_line_data(int _nWinPayLineIndex, uint _nWinPayLineCount)
    {
        // A 3-row view reads the 3x5 table. Any other row count falls back to the 6x5 table.
        if (bShowOneReelSymbolCnt == 3)
        {
            return sSlotPayLine.GetPayLineData(_nWinPayLineIndex, _nWinPayLineCount);
        }
        else
        {
            return _pay_line_6_5.GetPayLineData(_nWinPayLineIndex, _nWinPayLineCount);
        }
    }

    protected override IEnumerator ShowAllScatter()
    {
        // Timing: 0.2 s, background, 1 s, sound and effects, 1.97 s, effects stopped, then the
        // middle object is shown for 1.97 s if assigned.
        yield return new WaitForSeconds(0.2f);

        SetSpecialSymbolBackGround(true);
        yield return new WaitForSeconds(1f);
        CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndSpecialWinScatter.Audio,
                                                    _slot_manager.sSoundMnager.sndSpecialWinScatter.fLoundness);

        for (int i = 0; i < _scatter_symbol_l.Count; i++)
        {
            _scatter_symbol_l[i].set_win_eff(true);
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
        // Same timing as ShowAllScatter. The extra sound plays only when the middle object exists.
        yield return new WaitForSeconds(0.2f);

        SetSpecialSymbolBackGround(true);

        yield return new WaitForSeconds(1f);

        CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.sndSpecialWinBonus);

        for (int i = 0; i < bonus_symbol_l.Count; i++)
        {
            bonus_symbol_l[i].set_win_eff(true);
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
            CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSpecialSnd.liEgyptBigWheelsndParm[0]);
        }

        yield return new WaitForSeconds(1.97f);

        if (goWinBonusMiddle != null)
        {
            goWinBonusMiddle.SetActive(false);
        }
    }

    protected override float CheckSpecialThrillTime(int _nReelIndex, int _nChasingType = -1)
    {
        // Only the last reel (index 4) can get extra chasing time.
        if(_nReelIndex != 4)
        {
            return 0f;
        }
        int nBonusCount = 0;
        // Counts symbol id 51 across the visible rows of reels 0 to 3.
        for(int i = 0;i<4;i++)
        {
            for(int j = 0;j<bShowOneReelSymbolCnt;j++)
            {
                if(_reel_lines_arr[i].get_result_symbol_id()[j] == 51u)
                {
                    nBonusCount++;
                }
            }
        }
        // Exactly four matches gives 2.4 s. For example, three on reel 0 plus one on reel 2 gives
        // 4, while five or more gives 0.
        if(nBonusCount == 4)
        {
            return 2.4f;
        }
        return 0f;
    }

    public IEnumerator set_transformation_wild_symbol(bool is_show_)
    {
        // Clearing the list first lets check_chagne_data rebuild it for this result. An empty list
        // means no presentation and no waits.
        _li_show_transformation_wild_symbol.Clear();
        check_chagne_data();

        if (_li_show_transformation_wild_symbol.Count == 0)
            yield break;

        // Order of the effect: 2 s of unicorn effect, then line effects for flagged reels with a
        // sound, 1 s, then overlays shown in transform animation for 1.5 s.
        show_unicorn_eff();
        yield return _wfs_2_0f;
        off_unicorn_eff();
        for (int i = 0; i < _arr_is_change_to_wild_line_index.Length; i++)
        {
            if (false == _arr_is_change_to_wild_line_index[i])
                continue;

            // 이펙트 같이
            _arr_go_wild_line_win_eff[i].gameObject.SetActive(true);
        }
        CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.SubSound[3]);
        yield return _wfs_1_0f;

        for (int i = 0; i < _li_show_transformation_wild_symbol.Count; i++)
        {
            _li_show_transformation_wild_symbol[i].gameObject.SetActive(true);

            _li_show_transformation_wild_symbol[i].set_show_to_transform();
        }

        yield return _wfs_1_5f;

        for (int i = 0; i < _li_show_transformation_wild_symbol.Count; i++)
        {
            _li_show_transformation_wild_symbol[i].set_show_to_transform(false);
        }
        
    }
    

    /// <summary>
    /// Must be set before check_reel_end, which reads it through set_transformation_wild_symbol.
    /// </summary>
    public void set_transformation_wild_symbol_bit(ulong transformation_wild_bit_)
    {
        _transformation_wild_bit = transformation_wild_bit_;
    }
    void check_chagne_data()
    {
        // A zero mask leaves the list empty and the per-reel flags as they were.
        if (0 == _transformation_wild_bit)
            return;

        uint bit_mask = 1;
        int row_cnt = 0;
        int arr_symbol_index_pl = 0;
        // 3-row spins read 15 bits mapped to overlay entries 3 to 5. Other spins read 30 bits
        // mapped to entries 0 to 5.
        if (_slot_manager.eSpin == eSpinType.NORMAL || 
            _slot_manager.eSpin == eSpinType.FEATURE_SPECIAL_REEL)
        {
            row_cnt = 3; //mid
            arr_symbol_index_pl = 3;
        }
        else
        {
            row_cnt = 6;
            arr_symbol_index_pl = 0;
        }
    
        // Flags are cleared before scanning, so reels left over from a previous result are not
        // counted.
        for (int i = 0; i< _arr_is_change_to_wild_line_index.Length; i++)
        {
            _arr_is_change_to_wild_line_index[i] = false;
        }

        // The mask is read row by row, five bits per row. For example, in a normal spin the value
        // 128 (bit 7) gives i = 1, j = 2, which is overlay entry 4 on reel 2.
        for (int i = 0; i < row_cnt; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if(0 != (_transformation_wild_bit & bit_mask))
                {
                    _li_show_transformation_wild_symbol.Add(_arr_wild_symbol[j].arr_symbol[i+ arr_symbol_index_pl]);

                    _arr_is_change_to_wild_line_index[j] = true;
                }
                

                bit_mask *= 2;
            }
        }
    }

    /// <summary>
    /// Empty body, so a call does nothing here. Win symbols are collected by
    /// transform_register_symbol_win from check_reel_end.
    /// </summary>
    public override void normal_register_symbol_win()
    {
    }

    void transform_register_symbol_win()
    {
        // The offset matches the one check_chagne_data uses, so a position maps to the same
        // overlay entry it activated.
        int arr_symbol_index_pl = 0;
        if (_slot_manager.eSpin == eSpinType.NORMAL ||
            _slot_manager.eSpin == eSpinType.FEATURE_SPECIAL_REEL)
        {
            arr_symbol_index_pl = 3;
        }

        
        for (int i = 0; i < get_win_line_param.Count; i++)
        {
            int nPayLineIndex = get_win_line_param[i].win_pay_line_index;
            // Indices and pay-line data are appended in step, so WinAniSequence can walk
            // _pay_line_data_l line by line.
            _index_win_line_l.Add(nPayLineIndex);

            byte[] pay_line_data = get_pay_line_data(nPayLineIndex, get_win_line_param[i].nWinPayLineCount);

            _pay_line_data_l.Add(pay_line_data);

            for (int j = 0; j < _reel_lines_arr.Length; j++)
            {
                if (pay_line_data[j] == 255)
                    continue;



                // An active overlay stands in for the reel symbol at that position, so the wild is
                // what gets highlighted.
                if (_arr_wild_symbol[j].arr_symbol[pay_line_data[j] + arr_symbol_index_pl].gameObject.activeSelf)
                {
                    MumuSymbol mu = _arr_wild_symbol[j].arr_symbol[pay_line_data[j] + arr_symbol_index_pl];
                    // Removing before adding keeps each symbol in the list once even when several
                    // lines share it, moving it to the end.
                    _win_symbol_l.Remove(mu);
                    _win_symbol_l.Add(mu);
                }
                else
                {
                    Symbol s = _reel_lines_arr[j].get_show_symbol(pay_line_data[j]);
                    _win_symbol_l.Remove(s);
                    _win_symbol_l.Add(s);
                }         
            }
        }
    }

    public void off_transformation_wild_symbol()
    {
        // Each overlay is undimmed before being hidden, so it does not reappear dimmed on a later
        // show.
        for (int i = 0; i < _li_show_transformation_wild_symbol.Count; i++)
        {
            _li_show_transformation_wild_symbol[i].set_show_disable_img(false);
            _li_show_transformation_wild_symbol[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < _arr_go_wild_line_win_eff.Length; i++)
        {
            _arr_go_wild_line_win_eff[i].gameObject.SetActive(false);
        }

        // Emptying the list means later dimming loops in check_reel_end and WinAniSequence touch
        // nothing until new wilds are set.
        _li_show_transformation_wild_symbol.Clear();
    }

    void show_unicorn_eff()
    {
        _arr_private_reel_line[1].set_off_all_box_mark_Eff();
        _arr_private_reel_line[3].set_off_all_box_mark_Eff();

        // Left side: a wild on reel 0 shows the gold unicorn, otherwise a wild on reel 1 shows the
        // white one. A wild only on reel 2 shows neither side, just the background.
        if(_arr_is_change_to_wild_line_index[0])
        {
            // 골드
            _arr_go_wild_gold_unicorn[0].SetActive(true);
        }
        else if(_arr_is_change_to_wild_line_index[1])
        {
            // 화이트
            _arr_go_wild_white_unicorn[0].SetActive(true);
        }

        // The right side mirrors the left, with reel 4 for gold and reel 3 for white, using index
        // 1 of each array.
        if (_arr_is_change_to_wild_line_index[4])
        {
            // 골드
            _arr_go_wild_gold_unicorn[1].SetActive(true);
        }
        else if (_arr_is_change_to_wild_line_index[3])
        {
            // 화이트
            _arr_go_wild_white_unicorn[1].SetActive(true);
        }

        _go_unicorn_bg.SetActive(true);

        CSingleton<SoundPlayer>.Instance.play_sound(_slot_manager.sSoundMnager.SubSound[2]);
    }

    void off_unicorn_eff()
    {
        // Indexes both arrays by the gold array's length, so the white array must be at least as
        // long.
        for(int j = 0;j<_arr_go_wild_gold_unicorn.Length;j++)
        {
            _arr_go_wild_gold_unicorn[j].gameObject.SetActive(false);
            _arr_go_wild_white_unicorn[j].gameObject.SetActive(false);
        }
        _go_unicorn_bg.SetActive(false);


    }
}
