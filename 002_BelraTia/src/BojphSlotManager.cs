/*
 * Drives one slot machine's spin cycle. sendSpinPacket branches on the current spin type: it
 * charges the bet, or counts down free spins and respins, and then has the machine run, win lines
 * recorded and the reels set rolling. Results come back through the SetSpinResult overloads. These
 * store the base result or queue free-spin results, pick the reel strip set matching the result's
 * reel type and strength, and hand every reel's symbol ids to the reel manager. Free-spin results
 * are used front-first, so get_free_spin_info must read the head before check_win_pay_line_param
 * removes it. A bonus flag set while checking lines makes SpecialStartNextSpin run the bonus event
 * before play continues.
 */
using slot_machine;
using slot_machine.machine;
using puzzle_heist = slot_machine.machine.puzzle_heist;
using System;
using System.Collections.Generic;
using UnityEngine;
using static packet_handler;

public class BojphSlotManager : SlotManager {

    /// <summary>
    /// Finds the bonus panel, bonus handler and free-spin objects once; later methods call them
    /// with no null check, so all three must be in the scene.
    /// </summary>
    private void Awake() {
        MustRegister();
        _bonus_panel = FindObjectOfType<BojphBonusPanel>();
        _private_bonus_manager = FindObjectOfType<BojphBonus>();
        _private_free_spin = FindObjectOfType<BojphFreeSpin>();
        gameObject.AddComponent<BojphGlobalData>();
    }

    protected override void sendSpinPacket() {

        _private_free_spin.show_bonus_symbol_prize_txt();

        switch (eSpin) {

            case eSpinType.NORMAL:
                lSpinBetMoney = liBetInfo[_bet_select_index].get_total_bet();
                // A short balance charges nothing: the spin type goes back to NORMAL, auto spin
                // stops and the button reverts. Example: 500 coins against a 1000 total bet stops
                // here.
                if (_my_coin < lSpinBetMoney) {
                    eSpin = eSpinType.NORMAL;
                    GetAutoSpin = false;
                    sSlotObjManager.ChangeSpinBtn(0);
                    ShortageSpinMoney();
                    break;
                }
                // The bet is taken before the machine runs; StartNormalSpin gives it back if the
                // machine refuses the spin.
                _my_coin -= lSpinBetMoney;
                sSlotObjManager.set_my_credit(_my_coin, false);
                _bonus_panel.minus_spin_cnt();
                GameStatus = eSLGameStatus.SPIN_READY;
                sReelManager.StopAllCoroutines();
                sSlotObjManager.set_win_reel_bg(false);
                sReelManager.ClearWinAnimation(false);
                sSlotObjManager.SetChangeMachineColor(1);
                // Special states left from earlier respins, features or free spins are reset here;
                // the free-spin reset takes a callback, so the normal spin starts only after it
                // finishes.
                if (sSlotReSpin.GetNeedInitSpecial) {
                    StartCoroutine(sSlotReSpin.init_respin());
                }
                if (sSlotFeature.GetNeedInitSpecial) {
                    StartCoroutine(sSlotFeature.InitFeatureSpecial());
                }
                if (sSlotFreeSpin.GetNeedInitSpecial) {
                    sSlotFreeSpin.init_free_spin(() => {
                        StartNormalSpin();
                    });
                } else {
                    StartNormalSpin();
                }
                break;

            case eSpinType.FREE_SPIN:
                sReelManager.ClearWinAnimation(false);
                sSlotObjManager.set_win_reel_bg(false);
                // At zero count while still in free-spin mode the machine runs again and a new
                // spin request is sent; otherwise one queued free spin is used and the counter
                // drops.
                if (_free_spin_cnt == 0 && this._is_on_free_spin) {
                    if (!sSlotMachine.RunSpinMachine(liBetInfo[_bet_select_index], GetSeedKeyUse())) {
                        break;
                    }
                    get_send_packet.cs_spin_request();
                } else {
                    _free_spin_cnt--;
                    _bonus_panel.minus_spin_cnt();
                }
                // get_free_spin_info reads the head queued result, and check_win_pay_line_param
                // then removes it, so this order must hold.
                get_free_spin_info();
                check_win_pay_line_param(eSpin);
                sReelManager.register_symbol();
                GameStatus = eSLGameStatus.SPIN_READY;
                sSlotFreeSpin.ShowFreeSpinAnimation(() => {
                    // Once the last free spin's animation ends, the server is told the feature
                    // turn is over.
                    if (_free_spin_cnt == 0) {
                        get_send_packet.cs_TurnEndFeature();
                    }
                    if (!GetAutoSpin) {
                        sSlotObjManager.ChangeSpinBtn(1);
                    }
                    sReelManager.StartRoll(true, false);
                });
                break;

            case eSpinType.RE_SPIN:
                sReelManager.ClearWinAnimation(false);
                sSlotObjManager.set_win_reel_bg(false);
                if (_re_spin_cnt == 0 && _is_on_re_spin) {
                    if (!sSlotMachine.RunSpinMachine(liBetInfo[_bet_select_index], GetSeedKeyUse())) {
                        break;
                    }
                }
                sReelManager.register_symbol();
                // Example: a count of 1 drops to 0, so this spin's gain becomes the collected
                // respin money, the result is marked for display and the request is sent.
                _re_spin_cnt -= 1;
                if (_re_spin_cnt == 0) {
                    _gain_coin = lGainReSpinMoney;
                    isShowRespinResut = true;
                    get_send_packet.cs_spin_request();
                }
                GameStatus = eSLGameStatus.SPIN_READY;
                sSlotReSpin.show_respin_animation(() => {
                    if (!GetAutoSpin) {
                        sSlotObjManager.ChangeSpinBtn(1);
                    }
                    sReelManager.StartRoll(true, false);
                });
                break;

            default:
                break;
        }
    }

    void StartNormalSpin() {
        // A spin the machine refuses gives the bet back, and the screen waits for a spin again.
        if (!sSlotMachine.RunSpinMachine(liBetInfo[_bet_select_index], GetSeedKeyUse())) {
            _my_coin += lSpinBetMoney;
            sSlotObjManager.set_my_credit(_my_coin, false);
            ShortageSpinMoney();
            return;
        }
        // Symbols are registered and win lines recorded before the request goes out and the bet
        // buttons lock.
        sReelManager.register_symbol();
        check_win_pay_line_param(eSpin);
        get_send_packet.cs_spin_request();
        sSlotObjManager.SetBetBtnNoTouch(true);
        if (!GetAutoSpin) {
            sSlotObjManager.ChangeSpinBtn(1);
        }
        // SetSpinResult sets FEATURE_SPECIAL_REEL when the result uses special reels; its
        // animation callback is empty, so the reels roll at once.
        if (eSpin == eSpinType.FEATURE_SPECIAL_REEL) {
            sSlotFeature.ShowFeatureSpinAnimation(() => {
            });
        }
        sReelManager.StartRoll(true, false);
    }

    //================================================================================================
    public puzzle_heist get_machine() {
        return _machine;
    }

    /// <summary>
    /// The machine is cached from the BojphMachine indicator on first use. The previous stop
    /// positions are replaced, and the reel set is chosen by the result's reel type and then by
    /// strength.
    /// </summary>
    public void SetSpinResult(ref base_spin_result_5_row<symbol> r_) {
        _base_spin_result = null;


        if (null == _machine) {
            _machine = sSlotMachine.GetComponent<BojphMachine>()._Indicator._machine;
        }

        _base_spin_result = r_;

        _gain_coin = _base_spin_result.get_return_coin();

        sReelManager.liBSymbolResultIndex.Clear();
        sReelManager.liBSymbolResultIndex.Add(_base_spin_result.get_stop_pos());

        sUseReel = null;
        if (_base_spin_result.get_reel_type() == e_reel_type._base_) {
            GetSpinUseReel(_machine.get_base_reels(), _base_spin_result.get_reel_strength(), ref sUseReel);
        }
        else if (_base_spin_result.get_reel_type() == e_reel_type._feature_) {
            GetSpinUseReel(_machine.get_feature_reels(), _base_spin_result.get_reel_strength(), ref sUseReel);

        }
        else if (_base_spin_result.get_reel_type() == e_reel_type._social_) {
            GetSpinUseReel(_machine.get_social_reels(), _base_spin_result.get_reel_strength(), ref sUseReel);

        }
        else {
            GetSpinUseReel(_machine.get_special_reels(), _base_spin_result.get_reel_strength(), ref sUseReel);
            eSpin = eSpinType.FEATURE_SPECIAL_REEL;
            isFeatureAnimationDelay = true;
        }

        CheckStopSymbol();
    }

    /// <summary>
    /// Puzzle and mega bonus results set this turn's gain and pass the payout on to the bonus
    /// handler for display.
    /// </summary>
    public void SetSpinResult(ref puzzle_heist.puzzle_spin_result r_) {
        _gain_coin = r_.get_payout();
        _private_bonus_manager.set_puzzle_result(r_.get_payout(), r_.get_puzzle_no());
    }

    public void SetSpinResult(ref puzzle_heist.mega_bonus_result r_) {
        _gain_coin = r_.get_payout();
        _private_bonus_manager.set_mega_result(r_.get_payout(), r_.get_multiple());
    }

    /// <summary>
    /// Copies every reel's full strip as symbol ids, in strip order. Example: 5 reels of 30 symbols
    /// give 5 lists of 30 ids. The list is cleared first so no ids from the previous spin remain.
    /// It needs sUseReel set by GetSpinUseReel.
    /// </summary>
    private void CheckStopSymbol() {
        liNStreamData.Clear();
        for (int i = 0; i < sReelManager.get_reel_count(); ++i) {
            int strip_length = sUseReel.GetStrip[i].GetStripList.Count;
            List<uint> reel_stream = new List<uint>();
            for (int j = 0; j < strip_length; ++j) {
                reel_stream.Add(sUseReel.GetStrip[i].GetStripList[j].get_id());
            }
            liNStreamData.Add(reel_stream);
        }

        sReelManager.SetRenewalReel(liNStreamData);
    }

    //==============================================================================================
    protected void GetSpinUseReel(List<reel<symbol>> _liReel, e_reel_strength _EreelStrength, ref reel<symbol> reel_) {
        // List.Find returns the first reel whose strength matches, or null when none does.
        reel_ = _liReel.Find(r_ => r_.get_strength() == _EreelStrength);
    }


    //================================================================================================
    public void SetSpinResult(ref List<slot_machine.machine.puzzle_heist.feature_result> l_r_, SlotSpinRequestParam spin_request_param_, ulong base_prize_) {

        if (null == _machine) {
            _machine = sSlotMachine.GetComponent<BojphMachine>()._Indicator._machine;
        }

        sSpinFreeSpinRequest = spin_request_param_;

        _private_free_spin.set_base_prize(base_prize_);

        for (int i = 0; i < l_r_.Count; ++i) {
            _feature_spin_result.Add(l_r_[i]);
        }

        _free_spin_cnt = l_r_.Count;
        _max_free_spin_cnt = _free_spin_cnt;

        // The request's coin total and win line numbers come from the head of the queue, so at
        // least one result must be queued.
        sSpinFreeSpinRequest.lTotalCoin = _feature_spin_result[0].get_return_coin();

        sSpinFreeSpinRequest.lines_arr = null;
        int win_line_size = _feature_spin_result[0].get_result_match_line().Count;
        sSpinFreeSpinRequest.lines_arr = new ulong[win_line_size];
        for (int i = 0; i < win_line_size; ++i) {
            sSpinFreeSpinRequest.lines_arr[i] = _feature_spin_result[0].get_result_match_line()[i].get_line_no();
        }

        sSpinFreeSpinRequest.eSpin = eSpin;

        AddSlotSpinRequestParam(sSpinFreeSpinRequest);


    }

    /// <summary>
    /// Prepares the reels for the head queued free spin. It always uses the feature reels and
    /// leaves the result in the queue.
    /// </summary>
    public override void get_free_spin_info() {
        _gain_coin = _feature_spin_result[0].get_return_coin();

        sReelManager.liBSymbolResultIndex.Clear();
        sReelManager.liBSymbolResultIndex.Add(_feature_spin_result[0].get_stop_pos());
        sUseReel = null;
        GetSpinUseReel(_machine.get_feature_reels(), _feature_spin_result[0].get_reel_strength(), ref sUseReel);
        CheckStopSymbol();
    }

    /// <summary>
    /// Each matched line number is turned into a pay line index by get_3_5_Index and added to the
    /// reel manager with its match count.
    /// </summary>
    public override void check_win_pay_line_param(eSpinType _espinType) {
        int nUsePayLineIndex = 0;
        SlotWinPayLineParam _param;
        _param = new SlotWinPayLineParam();

        if (_espinType == eSpinType.NORMAL) {
            for (int i = 0; i < _base_spin_result.get_result_match_line().Count; ++i) {
                ulong line_id = _base_spin_result.get_result_match_line()[i].get_line_no();
                nUsePayLineIndex = slot_machine.match_line.get_3_5_Index(line_id);
                _param.win_pay_line_index = nUsePayLineIndex;
                _param.nWinPayLineCount = _base_spin_result.get_result_match_line()[i].get_per_line().get_count();
                sReelManager.add_win_line(_param);
            }
            // When the machine says the next spin is a puzzle or mega bonus, the normal total bet
            // is passed on and the flag makes SpecialStartNextSpin start the bonus.
            if (_machine.is_next_puzzle_spin() || _machine.is_next_mega_bonus()) {
                _private_bonus_manager.set_total_bet(_machine.get_normal_total_bet());
                _is_on_bonus = true;
            }
        }
        else if (_espinType == eSpinType.FEATURE_SPECIAL_REEL) {
            for (int i = 0; i < _base_spin_result.get_result_match_line().Count; ++i) {
                ulong line_id = _base_spin_result.get_result_match_line()[i].get_line_no();
                nUsePayLineIndex = slot_machine.match_line.get_3_5_Index(line_id);
                _param.win_pay_line_index = nUsePayLineIndex;
                _param.nWinPayLineCount = _base_spin_result.get_result_match_line()[i].get_per_line().get_count();
                sReelManager.add_win_line(_param);
            }
        }
        else if (_espinType == eSpinType.FREE_SPIN) {
            for (int i = 0; i < _feature_spin_result[0].get_result_match_line().Count; ++i) {
                ulong line_id = _feature_spin_result[0].get_result_match_line()[i].get_line_no();
                nUsePayLineIndex = slot_machine.match_line.get_3_5_Index(line_id);
                _param.win_pay_line_index = nUsePayLineIndex;
                _param.nWinPayLineCount = _feature_spin_result[0].get_result_match_line()[i].get_per_line().get_count();
                sReelManager.add_win_line(_param);
            }

            // The three progress counters are filled by reference and shown on the bonus panel.
            ushort remain_cnt = 0;
            ushort max_cnt = 0;
            ushort total_cnt = 0;
            _feature_spin_result[0].get_user_progress_info(ref remain_cnt, ref max_cnt, ref total_cnt);
            _bonus_panel.set_free_spin_progress_info(remain_cnt, max_cnt, total_cnt);




            // A positive puzzle or mega payout on this free spin starts the bonus, using the
            // puzzle total average as its bet, with the puzzle, mega and progress data passed on
            // together.
            if (0 < _feature_spin_result[0].get_puzzle_bonus_payout() || 0 < _feature_spin_result[0].get_mega_bonus_payout()) {
                _is_on_bonus = true;
                _private_bonus_manager.set_total_bet(_feature_spin_result[0].get_puzzle_total_average());
                puzzle_heist.puzzle_spin_result puzzle = null;
                _feature_spin_result[0].get_puzzle_spin_result(out puzzle);
                puzzle_heist.mega_bonus_result mega_bonus_result = null;
                _feature_spin_result[0].get_mega_bonus_result(out mega_bonus_result);
                puzzle_heist.user_progress_info progress_info = null;
                _feature_spin_result[0].get_user_progress_info(out progress_info);
                _private_bonus_manager.set_free_spin_bonus_data(ref puzzle, ref mega_bonus_result, ref progress_info);
            }

            ulong[] wild_bonus = null;
            _feature_spin_result[0].get_wild_bonus(ref wild_bonus);
            _private_free_spin.set_bonus_prize(wild_bonus, _feature_spin_result[0].get_all_wild_bonus());

            // Dropping the head means the next free spin reads the next queued result.
            _feature_spin_result.RemoveAt(0);
        }
        else if (_espinType == eSpinType.RE_SPIN) {

        }
    }

    /// <summary>
    /// Hands the reel setup strings straight to the machine.
    /// </summary>
    protected override void SetReelParam(uint _nThemaId, byte _bGameId, ulong[] _lSeeds, string _strBetInfo, string _strSymbolSize, string _strStrip, string _strRate, string _strOption) {
        sSlotMachine.SetReelInfo(_nThemaId, _bGameId, _lSeeds, _strBetInfo, _strSymbolSize, _strStrip, _strRate, _strOption);
    }


    private void CheckJackpot() {

    }

    /// <summary>
    /// With no bonus pending the callback runs at once. Otherwise the flag is cleared first so the
    /// bonus runs only once, the server is told play type 0, and the callback waits for the bonus
    /// event to end.
    /// </summary>
    public override void SpecialStartNextSpin(Action ac_end_event_) {
        if (!_is_on_bonus) {
            ac_end_event_();
            return;
        }

        _is_on_bonus = false;
        get_send_packet.cs_PlayTypeNotify(0);
        _private_bonus_manager.StartBonusEvent(() => {
            ac_end_event_();
        });
    }

    public base_spin_result_5_row<symbol> _base_spin_result;
    /// <summary>
    /// Queue of free-spin results, filled by SetSpinResult and used front-first by each free spin.
    /// </summary>
    public List<puzzle_heist.feature_result> _feature_spin_result = new List<puzzle_heist.feature_result>();
    puzzle_heist _machine;
    private reel<symbol> sUseReel;

    /// <summary>
    /// One list of symbol ids per reel, rebuilt by CheckStopSymbol for each result.
    /// </summary>
    private List<List<uint>> liNStreamData = new List<List<uint>>();

    protected SlotSpinRequestParam sSpinFreeSpinRequest = new SlotSpinRequestParam();

    private BojphBonus _private_bonus_manager;
    private BojphBonusPanel _bonus_panel;
    private BojphFreeSpin _private_free_spin;
    static Action dep;
}
