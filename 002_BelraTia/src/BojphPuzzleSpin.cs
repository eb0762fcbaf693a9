/*
 * Runs the puzzle wheel bonus: event_start plays its music, resets the buttons and fills or
 * refreshes the wheel, then drops the wheel's last six children into place with a bounce.
 * click_start_wheel spins the wheel only after that drop has finished. The result id given
 * beforehand through set_result_index stops the wheel, and the collect button then appears.
 * _is_init_puzzle is both the first-run marker and the lock that blocks spinning and hiding while
 * the drop animation plays.
 */
using UnityEngine;
using System.Collections;
using core.foundation;
using core.system.xml;
using System.Collections.Generic;

public class BojphPuzzleSpin : MonoBehaviour
{
    #region Animation

    /// <summary>
    /// Wheel 사라짐
    /// </summary>
    [SerializeField]
    private Animator _ani_this;
    #endregion

    /// <summary>
    /// False on the first event_start and during each drop animation, true otherwise;
    /// click_start_wheel and set_puzzle_obj_off(false) act only while it is true.
    /// </summary>
    private bool _is_init_puzzle;

    /// <summary>
    /// 퍼즐 스핀 휠 라인
    /// </summary>
    [SerializeField]
    private BojphWheel _wheel_line;

    /// <summary>
    /// 얻은 퍼즐 번호
    /// </summary>
    private uint _puzzle_id;
    private ReelManager _reel_manager;
    private SlotManager _slot_manager;

    #region 심볼 인덱스 배열
    /// <summary>
    /// Symbol ids laid onto the wheel, used only on the first event_start.
    /// </summary>
    private uint[] _puzzle_spin_data_arr = { 61, 62, 63, 64, 65, 66, 67, 68, 69, 65, 68, 63, 64, 61, 66, 69, 63, 67, 69, 64, 63, 62, 65, 67, 66, 68, 69
        };

    #endregion
    /// <summary>
    /// 시작 버튼
    /// </summary>
    [SerializeField]
    private GameObject _go_btn_spin;
    /// <summary>
    /// 수거하기 버튼
    /// </summary>
    [SerializeField]
    private GameObject _go_btn_collect;
    #region Bool

    /// <summary>
    /// 시작 버튼 클릭 가능여부
    /// </summary>
    private bool _is_click_able_start_btn = true;

    #endregion

    void Awake()
    {
        _reel_manager = FindObjectOfType<ReelManager>();
        _slot_manager = FindObjectOfType<SlotManager>();
    }

    void sort_puzzle()
    {
    }

    public IEnumerator event_start()
    {
        SoundPlayer.Instance.StopBgm();
        SoundPlayer.Instance.PlayBgm(_slot_manager.sSoundMnager.SubSound[7].Audio,
            _slot_manager.sSoundMnager.SubSound[7].fLoundness, true);

        _go_btn_spin.SetActive(true);
        _go_btn_collect.SetActive(false);

        _is_click_able_start_btn = true;

        // The wheel is filled once; later events only refresh its bet values.
        if (!_is_init_puzzle)
        {
            sort_puzzle();
            yield return _wheel_line.InitReelLine(_puzzle_spin_data_arr);
        }
        else
        {
            _wheel_line.set_new_total_bet();
        }

        // Cleared so that a spin click during the drop is ignored.
        _is_init_puzzle = false;

        yield return event_puzzle_down_ani();

        _is_init_puzzle = true;
    }

    IEnumerator event_puzzle_down_ani()
    {
        Transform _trs_wheel = _wheel_line.transform;

        // i from 1 to 6 addresses the last six children, and each is placed at y 630 instantly
        // before all children are shown.
        for(int i = 1; i < 7; i++)
        {
            LeanTween.moveLocalY(_trs_wheel.GetChild(_trs_wheel.childCount - i).gameObject, 630f, 0f);
        }

        yield return new WaitForSeconds(1.5f); // 대기시간 1.5초

        set_puzzle_obj_off(true);

        int index = 1;
        // Each child drops 70 past its final slot, and later children drop faster: index 1 moves
        // the sixth-from-last child to 350 over 0.63 s, and index 6 moves the last child to -700
        // over 0.28 s.
        for(int i = 6; i >= 1; i--)
        {
            LeanTween.moveLocalY(_trs_wheel.GetChild(_trs_wheel.childCount - i).gameObject, (630 - (index * 210 + 70)) , 0.7f - (0.07f * index));
            index++;
        }


        yield return new WaitForSeconds(0.72f);

        int up_index = 1;
        // Moves every child 70 up to 630 minus index times 210, for example 420 for index 1 and
        // -630 for index 6.
        for (int i = 6; i >= 1; i--)
        {
            LeanTween.moveLocalY(_trs_wheel.GetChild(_trs_wheel.childCount - i).gameObject, (630 - (up_index * 210)), 0.1f);
            up_index++;
        }

        yield return new WaitForSeconds(1.0f);
    }
    /// <summary>
    /// 스핀 시작
    /// </summary>
    public void click_start_wheel()
    {
        if (!_is_init_puzzle) return;

        if(!_is_click_able_start_btn)
        {
            return;
        }

        _is_click_able_start_btn = false;
           
        // 회전 시작
        _ani_this.Play("PuzzleSpining");

        _go_btn_spin.SetActive(false);

        StartCoroutine(event_spin_wheel());
    }

    public void set_result_index(byte puzzle_no_)
    {
        // Offsets the puzzle number by 60, so 3 becomes id 63, which event_spin_wheel later hands
        // to the wheel.
        _puzzle_id = (uint)puzzle_no_ + 60;
    }

    public void set_puzzle_obj_off(bool is_show_)
    {
        // Hiding is skipped until the first drop has finished; showing always goes through.
        if (!_is_init_puzzle && !is_show_) return;

        Transform _trs_wheel = _wheel_line.transform;
        for (int i = 0; i < _trs_wheel.childCount; i++)
        {
            _trs_wheel.GetChild(i).gameObject.SetActive(is_show_);
        }
    }
    IEnumerator event_spin_wheel()
    {
        ReelControlManager.SpinControlParm SpinParam = _reel_manager._reel_control_manager.FreeSpin;
        SpinParam.fSpinSpeed = 3f;

        _wheel_line.SetReelTurnParm(0f, 3f, SpinParam, 0f);
        _wheel_line.SpinLine(_ani_this, false);

        yield return null;

        // Runs one frame after the spin starts; the callback reveals the collect button once the
        // wheel settles on _puzzle_id.
        _wheel_line.set_result_index(
            _puzzle_id,
            delegate ()
            {
                _go_btn_collect.SetActive(true);
            });
    }


}
