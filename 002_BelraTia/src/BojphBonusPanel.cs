/*
 * Runs the puzzle bonus panel. It keeps a local copy of the bonus progress: the current step,
 * spins used, pieces collected, the accumulated bet and one prize value per puzzle slot. It pushes
 * that state into the machine and reads back the piece target and spin limit for the current step.
 * A notify coroutine loads the state and may start the next spin. During spins, event_bonus_move
 * flies a piece from each cell with symbol id 31, and each arrival adds 1 to 3 pieces. The
 * completion, fail and mega-bonus paths reset the counters, re-read the limits and refresh the
 * four counters, with effects run as fixed-time coroutines.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using slot_machine.machine;
using core.foundation;
using slot_machine_net;

public class BojphBonusPanel : MonoBehaviour
{
    [SerializeField] private Animator _ani_this;

    [SerializeField] private ImageFont _imgf_total_limit_spin_cnt;
    [SerializeField] private ImageFont _imgf_remain_current_spin_cnt;
    [SerializeField] private ImageFont _imgf_current_bonus_cnt;
    [SerializeField] private ImageFont _imgf_complete_bonus_cnt;

    [SerializeField] private BojphPuzzleSymbol[] _puzzle_arr;
    [SerializeField] private GameObject[] _go_puzzle_eff_arr;

    // 상태 정보.
    private ushort _collect_step;  // 현재 모을 스텝 정보.
    private ushort _progress_count;  // 현재 진행 횟수.
    private ushort _acc_puzzle_piece_count;  // 현재 도착 한 퍼즐 조각 수.
    private ulong _acc_total_bet;  // 모을 스텝까지의 총 베팅 금액.

    /// <summary>
    /// Sized by the puzzle size enum; index i matches _puzzle_arr[i], _trs_end_pos_arr[i] and
    /// _go_puzzle_eff_arr[i].
    /// </summary>
    private ulong[] _puzzle_data_arr = new ulong[(int)puzzle_heist.e_size._puzzle_size_];  // 현재 퍼즐 정보.

    private ushort _limit_total_spin_cnt;  // 현재 상태의 총 몇번 해야 하는 지.
    private ushort _collect_bonus_cnt;  // 한 판의 퍼즐을 완성하기 위해 얻어야 퍼즐 조각 수.

    private puzzle_heist.bonus_manager _bonus_data;  // 퍼즐 정보

    public puzzle_heist _machine;

    /// <summary>
    /// Set when at least one piece flight started in the latest event_bonus_move; if none started,
    /// that coroutine skips its closing wait and resync.
    /// </summary>
    private bool _is_move;
    /// <summary>
    /// Piece increment chosen at the start of event_bonus_move (3, 2 or 1) and added by
    /// plus_bonus_cnt on each arrival.
    /// </summary>
    private ushort _plus_bonus_cnt;

    private WaitForSeconds _wfs_0_2f = new WaitForSeconds(0.2f);

    // 프리스핀 모드에서쓰는 정보.
    private ushort _free_collect_step;  // 현재 모을 스텝 정보.
    private ushort _free_progress_count;  // 현재 진행 횟수.
    private ushort _free_acc_puzzle_piece_count;  // 현재 도착 한 퍼즐 조각 수.

    // puzzle effect cache.
    [SerializeField] private Transform _trs_start_pos;
    [SerializeField] private Transform[] _trs_end_pos_arr;
    /// <summary>
    /// Local positions are cached once in Awake so effect coroutines need not read the transforms
    /// again.
    /// </summary>
    private Vector3 _v_start_pos = Vector3.one;
    private Vector3[] _v_end_pos_arr = new Vector3[(int)puzzle_heist.e_size._puzzle_size_];
    private WaitForSeconds _wfs_1_1f = new WaitForSeconds(1.1f);
    [SerializeField] private BojphBonusMove[] _move_particle_arr;

    private ReelManager _reel_manager;
    private BojphMoveManager _move_manager;

    // Puzzle Gain Param
    private bool _is_two_puzzle;
    private bool _is_three_puzzle;
    [SerializeField] private Animator _ani_puzzle_get;
    [SerializeField] private Animator _ani_puzzle_get_change;
    [SerializeField] private ImageFont _imgf_get_puzzle_cnt;

    // 퍼즐 컴플릿 시연출.
    [SerializeField] private GameObject _go_bonus_all_prize;
    [SerializeField] private ImageFont _imgf_bonus_all_prize;
    [SerializeField] private Transform[] _trs_complete_particle_start_pos_arr;
    [SerializeField] private Transform _trs_complete_particle_end_pos;
    [SerializeField] private BojphBonusMove[] _complete_particle_move_arr;

    [SerializeField] private GameObject _go_result_bg;
    [SerializeField] private Animator _ani_success;
    [SerializeField] private Animator _ani_fail;

    [SerializeField] private Animator _ani_spin_cnt;
    [SerializeField] private GameObject _go_puzzle_tip;

    private GameSoundManager _snd_manager;

    private void Awake()
    {
        // The reel, move and sound managers are looked up once here and are needed by
        // event_bonus_move and every sound call.
        _reel_manager = FindObjectOfType<ReelManager>();
        _move_manager = FindObjectOfType<BojphMoveManager>();
        _snd_manager = FindObjectOfType<GameSoundManager>();

        // Steps are numbered from 1, so a fresh panel starts at step 1 before any notify arrives.
        _collect_step = 1;

        // effect cache post initialize.
        for (int i = 0; i < _v_end_pos_arr.Length; ++i)
        {
            // Reads as many end transforms as the puzzle size, so _trs_end_pos_arr must have at
            // least that many entries.
            _v_end_pos_arr[i] = _trs_end_pos_arr[i].localPosition;
        }
        _v_start_pos = _trs_start_pos.localPosition;

        // Registers this object for bet-change use; the matching removal is in OnDestroy.
        SlotCommonResources.Instance.register_change_bet_use(gameObject);
    }

    private void OnDestroy()
    {
        SlotCommonResources.Instance.remove_change_bet_use(gameObject);
    }

    public void set_puzzle_heist_bonus_accumulate_notify(ushort collect_step_
                                                , ushort progress_count_, ushort acc_puzzle_piece_count_
                                                , ulong acc_total_bet_, ulong[] puzzle_data_arr_)
    {
        // The work runs in a coroutine because the indicator's machine may not be assigned yet
        // when the notify arrives.
        StartCoroutine(event_accumulate_notify(collect_step_, progress_count_, acc_puzzle_piece_count_, acc_total_bet_, puzzle_data_arr_));
    }

    public void set_bonus_manager()
    {
        // Guarded so only the first call builds the bonus data; later calls do nothing.
        if (null == _bonus_data)
        {
            _bonus_data = new puzzle_heist.bonus_manager();

            var user_data = new puzzle_heist.user_progress_info(1);  // 스텝 테이블이 0번부터 시작 하기 때문에 1번부터 시작시킨다.
            user_data.set(1, _progress_count, _acc_puzzle_piece_count
                        , _acc_total_bet, _puzzle_data_arr);

            if (null == _machine)
            {
                // Fallback lookup, used only when no machine was assigned in the inspector or by
                // an earlier notify.
                _machine = FindObjectOfType<BojphMachine>()._Indicator._machine;
            }
            _machine.set_progress_info(ref user_data);

            _machine.get_bonus_data(ref _bonus_data);

            // Order matters: get_restrict_data reads _bonus_data filled just above, and
            // show_prize_data prints the limits it sets.
            get_restrict_data();
            show_prize_data();

            StartCoroutine(event_show_puzzle_tip());
        }
    }

    private IEnumerator event_accumulate_notify(ushort collect_step_
                                            , ushort progress_count_, ushort acc_puzzle_piece_count_
                                            , ulong acc_total_bet_, ulong[] puzzle_data_arr_)
    {
        // The indicator is found once, and its machine field is polled every 0.2 s until it is
        // set.
        var indicator = FindObjectOfType<BojphMachine>()._Indicator;

        while (null == _machine)
        {
            _machine = indicator._machine;
            yield return new WaitForSeconds(0.2f);
        }

        _collect_step = collect_step_;
        _progress_count = progress_count_;
        _acc_puzzle_piece_count = acc_puzzle_piece_count_;
        _acc_total_bet = acc_total_bet_;
        // Copies by the length of the local array, so the incoming array must be at least the
        // puzzle size long.
        for (int i = 0, i_max = _puzzle_data_arr.Length; i < i_max; ++i)
        {
            _puzzle_data_arr[i] = puzzle_data_arr_[i];
        }

        for (int i = 0, i_max = _puzzle_arr.Length; i < i_max; ++i)
        {
            // Each puzzle view shows its prize value straight from the incoming array, indexed by
            // the view count.
            _puzzle_arr[i].show_prize(puzzle_data_arr_[i]);
            _puzzle_arr[i].set_show_prize(true);
        }

        var user_data = new puzzle_heist.user_progress_info(_collect_step);
        user_data.set(_collect_step, _progress_count, _acc_puzzle_piece_count
                    , _acc_total_bet, _puzzle_data_arr);
        // The machine receives the full progress first, so the bonus data read back and the limits
        // from get_restrict_data match _collect_step.
        _machine.set_progress_info(ref user_data);
        _machine.get_bonus_data(ref _bonus_data);

        get_restrict_data();
        show_prize_data();

        FindObjectOfType<BojphBonus>().set_total_bet(_machine.get_normal_total_bet());
        // If the machine reports that the next spin is a puzzle spin or a mega bonus, the slot
        // manager is flagged for bonus and a normal spin starts at once.
        if (_machine.is_next_puzzle_spin() || _machine.is_next_mega_bonus())
        {
            var manager = FindObjectOfType<SlotManager>();
            manager._is_on_bonus = true;
            manager.eSpin = eSpinType.NORMAL;
            manager.NextSpin();
        }
    }

    /// <summary>
    /// Called from each flight's arrival callback. Example: target 10, 9 pieces held, increment 3
    /// gives 12, which is clamped to 10.
    /// </summary>
    public void plus_bonus_cnt()
    {
        // 모드에 따라 퍼즐 조각 수를 1개, 2개, 3개 얻어 온다.
        _acc_puzzle_piece_count += _plus_bonus_cnt;

        if (_collect_bonus_cnt <= _acc_puzzle_piece_count)
        {
            _acc_puzzle_piece_count = _collect_bonus_cnt;
        }

        show_prize_data();
    }

    /// <summary>
    /// Increments spins used; the display shows limit minus used, so limit 10 with 3 used becomes 4
    /// used and shows 6.
    /// </summary>
    public void minus_spin_cnt()
    {
        _progress_count += 1;

        _imgf_remain_current_spin_cnt.SetString((_limit_total_spin_cnt - _progress_count).ToString());
    }

    public IEnumerator event_bonus_move(eSpinType e_spin_type_, bool is_on_bonus_)
    {
        _is_move = false;
        // Three takes precedence over two, and with neither flag set the increment is 1.
        if (true == _is_three_puzzle)
        {
            _plus_bonus_cnt = 3;
        }
        else if (true == _is_two_puzzle)
        {
            _plus_bonus_cnt = 2;
        }
        else
        {
            _plus_bonus_cnt = 1;
        }

        for (int i = 0, i_max = _reel_manager.get_reel_count(); i < i_max; ++i)
        {
            // Only the first three result rows of each reel are scanned.
            for (int j = 0, j_max = 3; j < j_max; ++j)
            {
                if (31 == _reel_manager.get_reel_line(i).get_result_symbol_id()[j])
                {
                    // Each hit starts a flight from that reel and row; on arrival the callback
                    // plays the get animation and adds the increment.
                    _move_manager.set_move(i, j
                                        , new System.Action(() =>
                                        {
                                            _ani_puzzle_get.Play("PuzzleGetting");
                                            plus_bonus_cnt();
                                        }));

                    _is_move = true;

                    CSingleton<SoundPlayer>.Instance.play_sound(_snd_manager.SubSound[1]);
                    // The 0.2 s wait staggers the launches, one per hit.
                    yield return _wfs_0_2f;
                }
            }
        }

        // 회수 다 체운 상태에서 연출 타면(0414 픽업 들어간 상태) 날려준다.
        if (_limit_total_spin_cnt == _progress_count && false == is_on_bonus_)
        {
            // Reached only when every allowed spin is used outside a bonus. It plays the fail
            // sequence, then zeroes spins used and pieces and redraws.
            CSingleton<SoundPlayer>.Instance.play_sound(_snd_manager.SubSound[6]);
            yield return FindObjectOfType<BojphBonusPanel>().event_fail_puzzle_ani();

            _progress_count = 0;
            _acc_puzzle_piece_count = 0;
            show_prize_data();
        }

        // With no flight there is nothing to wait for or resync.
        if (false == _is_move)
        {
            yield break;
        }

        // The 1.1 s wait lets the flights land before the counters are overwritten.
        yield return _wfs_1_1f;
        if (eSpinType.NORMAL == e_spin_type_)
        {
            // On a normal spin the machine's progress replaces the locally counted spins and
            // pieces.
            _machine.get_progress_info(ref _collect_step, ref _progress_count, ref _acc_puzzle_piece_count);

            show_prize_data();
        }
        else if (eSpinType.FREE_SPIN == e_spin_type_)
        {
            // On a free spin only the step saved by set_free_spin_progress_info is restored, and
            // the display is redrawn only outside a bonus.
            _collect_step = _free_collect_step;

            if (false == is_on_bonus_)
            {
                show_prize_data();
            }
        }
    }

    public void complete_puzzle_play(eSpinType spin_type_)
    {
        // 퍼즐이 채워졌을 떄. 현재 스탭 증가. 프리스핀일 때는 늘어나지 않는다.
        if (eSpinType.NORMAL == spin_type_)
        {
            // The step advances only on a normal spin. The counters are zeroed and the target is
            // cleared, then refilled by get_restrict_data for the new step.
            _collect_step += 1;
        }
        _progress_count = 0;
        _acc_puzzle_piece_count = 0;
        _collect_bonus_cnt = 0;

        get_restrict_data();
        show_prize_data();
    }

    // 프리스핀에서 바뀔 수 있는 정보를 세팅 해 놓는다.
    public void set_free_spin_progress_info(ushort collect_step_, ushort progress_count_
                                        , ushort acc_puzzle_piece_count_)
    {
        // Held so that event_bonus_move can restore _free_collect_step after moves during free
        // spins.
        _free_collect_step = collect_step_;
        _free_progress_count = progress_count_;
        _free_acc_puzzle_piece_count = acc_puzzle_piece_count_;
    }

    // ui 갱신.
    public void show_prize_data()
    {
        // Keeps the shown piece count from passing the target; with a target of 0 the count is
        // forced to 0.
        if (_collect_bonus_cnt <= _acc_puzzle_piece_count)
        {
            _acc_puzzle_piece_count = _collect_bonus_cnt;
        }

        _imgf_total_limit_spin_cnt.SetString(_limit_total_spin_cnt.ToString());
        // The ushort operands are promoted to int before the subtraction.
        _imgf_remain_current_spin_cnt.SetString((_limit_total_spin_cnt - _progress_count).ToString());
        _imgf_current_bonus_cnt.SetString(_acc_puzzle_piece_count.ToString());
        _imgf_complete_bonus_cnt.SetString(_collect_bonus_cnt.ToString());
    }

    private void get_restrict_data()
    {
        // 진행 중인 스탭에 대한 정보를 얻어온다.
        _bonus_data.get_collect(_collect_step, ref _collect_bonus_cnt, ref _limit_total_spin_cnt);
    }

    public IEnumerator event_collect_move_particle(byte puzzle_no_, ulong[] progress_puzzle_data_info_arr_)
    {
        // puzzle_no_ is 1-based; puzzle 3 uses index 2 of the particle, end-position and effect
        // arrays.
        _move_particle_arr[puzzle_no_ - 1].gameObject.SetActive(true);
        StartCoroutine(_move_particle_arr[puzzle_no_ - 1].start_effect(_v_start_pos, _v_end_pos_arr[puzzle_no_ - 1]));

        CSingleton<SoundPlayer>.Instance.play_sound(_snd_manager.SubSound[11]);
        // The flight runs 1.2 s before the new prize values are copied in, then that slot's effect
        // shows for 1.0 s before every view is redrawn.
        yield return new WaitForSeconds(1.2f);

        for (int i = 0, i_max = _puzzle_data_arr.Length; i < i_max; ++i)
        {
            _puzzle_data_arr[i] = progress_puzzle_data_info_arr_[i];
        }

        _go_puzzle_eff_arr[puzzle_no_ - 1].SetActive(true);
        yield return new WaitForSeconds(1.0f);

        for (int i = 0, i_max = _puzzle_arr.Length; i < i_max; ++i)
        {
            _puzzle_arr[i].show_prize(_puzzle_data_arr[i]);
            _puzzle_arr[i].set_show_prize(true);
        }
        _go_puzzle_eff_arr[puzzle_no_ - 1].SetActive(false);
    }

    public void complete_mega_bonus()
    {
        // Returns to step 1 with all counters cleared, then re-reads the step-1 limits and
        // redraws.
        _collect_step = 1;
        _progress_count = 0;
        _acc_puzzle_piece_count = 0;
        _collect_bonus_cnt = 0;

        get_restrict_data();
        show_prize_data();
    }

    public IEnumerator play_puzzle_get_complete_ani()
    {
        _ani_puzzle_get.Play("PuzzleGetComplete");
        CSingleton<SoundPlayer>.Instance.play_sound(_snd_manager.SubSound[5]);
        // Success sequence: the get-complete animation plays for 3 s, then the result background
        // and success animation show for 2 s.
        yield return new WaitForSeconds(3.0f);

        _go_result_bg.SetActive(true);
        _ani_success.gameObject.SetActive(true);
        yield return new WaitForSeconds(2.0f);

        _go_result_bg.SetActive(false);
        _ani_success.gameObject.SetActive(false);
    }

    public IEnumerator event_fail_puzzle_ani()
    {
        // Fail sequence: 2.5 s on the spin count animation, 3 s of fail result, then the tip
        // starts without being awaited.
        _ani_spin_cnt.Play("SpinCountFail");
        yield return new WaitForSeconds(2.5f);

        _go_result_bg.SetActive(true);
        _ani_fail.gameObject.SetActive(true);
        yield return new WaitForSeconds(3.0f);

        _go_result_bg.SetActive(false);
        _ani_fail.gameObject.SetActive(false);

        StartCoroutine(event_show_puzzle_tip());
    }

    IEnumerator event_show_puzzle_tip()
    {
        // The tip stays visible for 3 s.
        _go_puzzle_tip.SetActive(true);
        yield return new WaitForSeconds(3.0f);

        _go_puzzle_tip.SetActive(false);
    }

    public void set_gain_puzzle_param(bool is_two_puzzle_, bool is_three_puzzle_)
    {
        // Must be set before event_bonus_move reads these flags to pick the increment.
        _is_two_puzzle = is_two_puzzle_;
        _is_three_puzzle = is_three_puzzle_;
    }


    public void change_total_bet_use_by_send_message()
    {
        // Example: min bet id 2 and current id 6 gives 6 >= 6 and shows 3; id 5 shows 2; id 4 or
        // lower shows 1.
        if ((SlotCommonResources.Instance.get_my_slot_join_min_bet_id() + 4) <= SlotCommonResources.Instance.get_current_bet_id())
        {
            _imgf_get_puzzle_cnt.SetString("3");
        }
        else if ((SlotCommonResources.Instance.get_my_slot_join_min_bet_id() + 3) <= SlotCommonResources.Instance.get_current_bet_id())
        {
            _imgf_get_puzzle_cnt.SetString("2");
        }
        else
        {
            _imgf_get_puzzle_cnt.SetString("1");
        }

        _ani_puzzle_get_change.Play("PuzzleGetInfoChange");
    }

    public IEnumerator set_win_puzzle_ani()
    {
        CSingleton<SoundPlayer>.Instance.StopBgm();
        _ani_this.Play("PuzzlesWin");

        // 폭죽 출력.
        _go_bonus_all_prize.SetActive(true);
        // The prize font is reset before the 4 s wait and before the counting starts.
        _imgf_bonus_all_prize.Init();

        yield return new WaitForSeconds(4.0f);

        // Captured by every arrival callback, so only the first particle to land starts the
        // counting.
        bool is_first = true;
        for (int i = 0, i_max = _complete_particle_move_arr.Length; i < i_max; ++i)
        {
            _complete_particle_move_arr[i].gameObject.SetActive(true);

            // Needs a start transform for each move entry; particles launch 1 s apart.
            StartCoroutine(_complete_particle_move_arr[i].start_effect(_trs_complete_particle_start_pos_arr[i].localPosition, _trs_complete_particle_end_pos.localPosition
                                                                        , new System.Action(() =>
                                                                        {
                                                                            if (false == is_first)
                                                                            {
                                                                                return;
                                                                            }

                                                                            is_first = false;
                                                                            StartCoroutine(event_win_puzzle_counting());
                                                                        })));

            CSingleton<SoundPlayer>.Instance.play_sound(_snd_manager.SubSound[12]);
            yield return new WaitForSeconds(1.0f);
        }

        // After the last launch and a further 2 s, the panel returns to its default animation and
        // hides the prize display.
        yield return new WaitForSeconds(2.0f);

        _ani_this.Play("PuzzlesDefault");
        _go_bonus_all_prize.SetActive(false);
    }

    IEnumerator event_win_puzzle_counting()
    {
        var as_counting = CSingleton<SoundPlayer>.Instance.play_sound(_snd_manager.sndCoinsCounting, 0.0f, 0.0f, false);

        ulong payout = 0;
        for (int i = 0, i_max = _puzzle_data_arr.Length; i < i_max; ++i)
        {
            // The payout is the sum of all puzzle prize values.
            payout += _puzzle_data_arr[i];
        }

        _imgf_bonus_all_prize.SetTweeningTime = 10.0f;
        _imgf_bonus_all_prize.set_text_tween_gold(payout);
        // The wait matches the 10 s tween set above, so the counting sound stops as the tween
        // ends.
        yield return new WaitForSeconds(10.0f);

        if (null != as_counting)
        {
            as_counting.Stop();
        }
        // Snaps the display to its final value after stopping the loop sound.
        _imgf_bonus_all_prize.set_duration_max();
        CSingleton<SoundPlayer>.Instance.play_sound(_snd_manager.sndCoinsCountEnd, 0.0f, 0.0f, false);
    }

    // 메가 보너스 돌입 시 퍼즐 초기화.
    public void init_complete_mega_bonus()
    {
        for (int i = 0, i_max = _puzzle_arr.Length; i < i_max; ++i)
        {
            // Clears every puzzle view to 0 before the step and counters are reset.
            _puzzle_arr[i].show_prize(0);
        }

        complete_mega_bonus();
    }
}
