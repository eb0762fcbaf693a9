/*
 * Runs the shared on-screen controls of a slot machine: spin, stop, skip and auto-spin buttons,
 * bet selection, win-amount count-ups, the big-win and jackpot sequence, camera zoom, the XP
 * booster countdown and the credit display. Every button handler first checks
 * sSlotManager.GameStatus, so a tap only acts in the phase it belongs to, and most of them then
 * pass the work on to SlotManager, ReelManager, SlotBetTable or the bottom UI. MustRegister must
 * run before any handler, because the handlers use sSlotManager and sReelManager without null
 * checks, and InsGameOk must record the home positions before set_top_animation_canvas_object
 * first moves anything. isStopOn and isSkipOn last for one spin, until InitNextReelGameParam
 * clears them. The big-win fields link SetAniBigWinGold with the collect and background-tap
 * handlers that end it.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using BelraTia;
using BelraTia.Common;
using core;
using core.foundation;
using core.system.text;
using BelraTia.UI.Text;

public abstract class SlotObjManager : MonoBehaviour
{
	/// <summary>
	/// Spin-button variants, of which ObjOnOffControl shows exactly one by index; the indices used
	/// here are 0 when ready, 1 before or during the spin, 3 for stopping auto-spin, and
	/// SpinState.SPIN_GAIN_COIN for skipping during the win sequence.
	/// </summary>
	protected GameObject[] arrGoSpinBtn;								// Spin버튼에
	public GameObject[] RegisterGoSpinBtn { set { arrGoSpinBtn = value; } }
	protected ReelManager sReelManager;
	protected SlotManager sSlotManager;
	protected SlotReSpin sSlotRespin;
	protected SlotFreeSpin sSlotFreeSpin;

	/// <summary>
	/// Set by ClickReelStopBtn so repeated taps start only one stop request per spin; only
	/// InitNextReelGameParam clears it.
	/// </summary>
	[HideInInspector] public bool isStopOn = false;						// 강제 정지버튼을 눌렀는지..
	[HideInInspector] public bool isSkipOn = false;						// 스킵버튼을 눌렀는지..

	// 슬롯 tab 머신일때 토탈 획득 상금 표시.
	private SlotBetTable _slot_bet_table = null;
	/// <summary>
	/// The text written here is the one that ClickBetOkBtn and set_show_bet_price format with the
	/// SECOND_BET money style.
	/// </summary>
	public  BelraTia.UI.Text.TextExt RegisterTextTotalBet { set { _txt_total_bet = value; } }
	/// <summary>
	/// 획득 잭팟 스프라이트 표시만 사용함. 
	/// </summary>
	[SerializeField] protected GameObject goJackPot;					// 잭팟 획득시 표시만 함. ( 이미지 )
	[SerializeField] private GameObject[] goGameInfo;					// 상단에 배너 같은걸 보여주는 오브젝트.
	[SerializeField] private GameObject goTxtJackPot;					// 잭팟 텍스트 오브젝트.
	private TextExt _txt_total_bet;
	private ImageFont ImgFWinAniGold;									// 승리했을 경우 상금
	public ImageFont RegisterImgFWinAniGold { set { ImgFWinAniGold = value; } }
	private ImageFont imgFBigWinAniGold;								// 빅윈했을 경우 상금
	public ImageFont RegisterImgFBigWinAniGold { set { imgFBigWinAniGold = value; } }

	private ImageFont imgFJackPotAniGold;								// 잭팟했을 경우 상금
	public ImageFont RegisterImgFJackPotAniGold { set { imgFJackPotAniGold = value; } }

	private BelraTia.UI.Text.TextExt _txt_my_coin;
	private TextExt txtTotalCredit;										// 토탈애드초 ( 이건 내 머니 누르면 토탈머니 보여 주는 용 )
	private GameObject goTotalCredit;									// 토탈애드초 들어 있는 오브젝트
	public TextExt RegisterTextMyCoin { set { _txt_my_coin = value; } }
	public TextExt RegisterTxtTotalCredit { set { txtTotalCredit = value; } }
	public GameObject RegistergoTotalCredit { set { goTotalCredit = value; } }


	private GameObject goWinGoldAni;
	public GameObject RegisterGoWinGoldAni { set { goWinGoldAni = value; } }
	[SerializeField] private Animator aniReelBlackBg;					// 윈 상금일 때 배경이 어두워지는 ANI
	public Animator get_ani_reel_black_bg() { return aniReelBlackBg; }
	private Transform[] arrTrsSpinTxtImg;								// 버튼에 하단에 표시 될 SPIN 텍스트 이미지
	public Transform[] RegisterTrsSpinTxtImg { set { arrTrsSpinTxtImg = value; } }

	private GameObject goDisableBetBtn;									// 베팅 버튼들 터치 못하게 하는 오브젝트 On 시킴
	public GameObject RegisterGoDisableBetBtn { set { goDisableBetBtn = value; } }
	private Image[] arrImgDarknessBtn;									// 배트 버튼들 어둡게 되고 터치 못하게 할 버튼 이미지들
	public UnityEngine.UI.Image[] RegisterDarknessBtn { set { arrImgDarknessBtn = value; } }

	private Animator aniBigWin;											// 윈 상금일 때 배경이 어두워 지는 오브젝트
	public Animator RegisterAniBigWin { set { aniBigWin = value; } }
	private Animator aniJackpot;										// 잭팟 했을 때 화면 어둡게 하는 오브젝트
	public Animator RegisterAniJackpot { set { aniJackpot = value; } }
	private Animator aniBigWinCoin;										// 잭팟 상금이 튀여 나오는 이펙트 오브젝트
	public Animator RegisterAniBigWinCoin { set { aniBigWinCoin = value; } }
	private Animator aniJackpotCoin;									// 잭팟 상금이 튀여 나오는 이펙트 오브젝트
	public Animator RegisterAniJackpotCoin { set { aniJackpotCoin = value; } }

	protected GameObject goStartReSpinEffect;							// 리 스핀 시작 코인 이펙트 들어 있는 오브젝트
	public GameObject RegistergoStartReSpinEffect { set { goStartReSpinEffect = value; } }
	protected GameObject goStartFreeSpinEffect;							// 리 스핀 시작 코인 이펙트 들어 있는 오브젝트
	public GameObject RegisterGoStartFreeSpinEffect { set { goStartFreeSpinEffect = value; } }
	protected GameObject goStartBlackEffect;							// 리 스핀 시작 코인 배경 어둡게 하는 오브젝트
	public GameObject RegisterGoStartBlackEffect { set { goStartBlackEffect = value; } }
	private GameObject goBigWinBlackBg;									// 빅윈 배경 어둡게 하는 오브젝트
	public GameObject RegisterGoBigWinBlackBg { set { goBigWinBlackBg = value; } }
	private GameObject[] arrGoWinText;									// 메인슬롯페이지에서 승리 했을 때 승관련 텍스트 오브젝트
	public GameObject[] RegisterGoWinText { set { arrGoWinText = value; } }
	protected int nLastWinTextIndex;

	private MachineCommonEFF2 _machine_common_eff2;
	public MachineCommonEFF2 register_machine_common_eff2 { set { _machine_common_eff2 = value; } }
	private slot_machine.SlotTotalWin _slot_total_win;
	public slot_machine.SlotTotalWin register_slot_total_win { set { _slot_total_win = value; } }
	public slot_machine.SlotTotalWin get_slot_total_win { get { return _slot_total_win; } }
	private AdvertisementTypeClick _ad_type_click;
	public AdvertisementTypeClick register_ad_type_click { set { _ad_type_click = value; } }

	private GameObject goFiveOfKind;									// 파이브 오브 카인드 로고 오브젝트
	public GameObject RegisterGoFiveOfKind { set { goFiveOfKind = value; } }
	protected Animator[] arrAniCamera;									// 닌텐도 같은게 하면서 배경 어둡게 할 때 대상이 되는 카메라 오브젝트( 복사 못함, 리소스패스로 가능 )
	/// <summary>
	/// Animator state names that SetEnlargeCamera plays for status 0, 1 and 2, in that order.
	/// </summary>
	protected string strEnlargeCameraAniName= "FeatureCameraMove";
	protected string strReductionCameraAniName = "FeatureCameraMoveDefault";
	protected string strExpandDefault = "CameraExpandDefault";
	protected Transform _trs_machine_camera_03;
	public Animator[] get_ani_camera { get { return arrAniCamera; } }
	public Transform _get_machine_camera_03 { get { return _trs_machine_camera_03; } }
	/// <summary>
	/// Starts at 0, so a first SetEnlargeCamera(0) call does nothing until another status has been
	/// applied.
	/// </summary>
	protected byte bTypeUseEnlargeCamera = 0;							// 0 : enlarge;  1 : reduction : 2 : expand_default
	/// <summary>
	/// Cached so that each one-second tick of the XP booster countdown reuses the same wait object.
	/// </summary>
	private WaitForSeconds _wfs_1f = new WaitForSeconds(1f);

	////////////////
	// 하단 베팅라인 부터 ~ 탑까지 영역
	/// Tab 모드에서 main normal 모드 에서는 사용 안함.
	// 현재 안쓰는 기계는 아래 참조
	// 슬롯시계 : top canvas 영역 전체 사용안함 
	// 슬롯GREAT27 : top sceen 만……
	// 슬롯PHEONIX : top 과 gameinfo 만 안 사용
	// 슬롯HOTJUICY27 :숫자 캔버스에 있는 sceen gameinfo 만 안 사용
	// 슬롯Owls : sceen 만 사용
	private slot_game_object.MachineTopUI _topui;						// top 패널 타잎 많은 기계.
	/// <summary>
	/// Parent RectTransform of txtTotalCredit, looked up once on first use and resized to fit the
	/// credit text.
	/// </summary>
	private RectTransform _trs_total_credit;

	public void register_top_ui(slot_game_object.MachineTopUI top_ui_) { _topui = top_ui_; }

	// 초기화 함수에서 체크 true or false 에서 한번 set 되면 변경 된다.
	private bool isTopAnimationCanvasParam = true;

	/// <summary>
	/// Virtual hooks with empty or null defaults for machine-specific subclasses;
	/// set_top_animation_canvas_object calls MoveSpecialWindow after every layout change.
	/// </summary>
	public virtual void SetChangeMachineColor(int _nTypeColor) { }
	public virtual void MoveSpecialWindow(bool _isShow) { }
	public virtual GameObject GetObject() { return null; }
	public virtual GameObject[] GetObjects() { return null; }
	public virtual void SetSpecialEvent(int _nType, bool _isOn) { }

	/// <summary>
	/// Seconds that the jackpot UI from ShowJackpotAni(true) stays on before SetAniBigWinGold turns
	/// it off and starts the coin effect.
	/// </summary>
	protected float _jackpot_ui_show_time = 2f;
	/// <summary>
	/// 잭팟 일때 ui 보여 준다
	/// 6linebox
	/// 6lineboxhotjuicy027	// 내부 에서 판단.
	/// 6linebox_great27		// override 함수에서
	/// 6linebox_pheonix
	/// 6linecolor11
	/// 6linecolor11_clock080
	/// 6linecolor11_owls082
	/// 6lineboxo82
	/// 7fivebox27
	/// 잭팟 ui 처리된 프리팹들
	/// 잭팟 효과가 다른것
	/// 
	/// </summary>
	/// <param name="_isOnShow"></param>
	virtual protected void ShowJackpotAni(bool _isOnShow) { }

	/// <summary>
	/// Looks up the managers in the scene; SlotReSpin and SlotFreeSpin may be absent, which is why
	/// ClickSkipBtn null-checks them before use.
	/// </summary>
	protected void MustRegister()
	{
		sReelManager = FindObjectOfType<ReelManager>();
		sSlotManager = FindObjectOfType<SlotManager>();
		sSlotRespin = FindObjectOfType<SlotReSpin>();
		sSlotFreeSpin = FindObjectOfType<SlotFreeSpin>();
	}


	// X파일럿 버튼 이펙트
	[SerializeField] protected GameObject goJackPotEff;													// XP 이펙트.
	[SerializeField] protected GameObject goJackPotUI;
	/// <summary>
	/// Home positions recorded by InsGameOk; set_top_animation_canvas_object(true) tweens back to
	/// them.
	/// </summary>
	private float fJackPotYpos;
	private float fTxtJackPotYpos;
	private float fGameInfoBtnXpos;
	private int iGameInfoShowIndex = 0;
	/// <summary>
	/// Has to run before the first set_top_animation_canvas_object(false); otherwise the restore
	/// tween would go to the default of 0 instead of the real home positions.
	/// </summary>
	public void InsGameOk()
	{
		if (goJackPot != null)
			fJackPotYpos = goJackPot.transform.localPosition.y;
		if (goTxtJackPot != null)
			fTxtJackPotYpos = goTxtJackPot.transform.localPosition.y;
		if (goGameInfo.Length > 0)
		{
			if (goGameInfo[0] != null)
				fGameInfoBtnXpos = goGameInfo[0].transform.localPosition.x;
		}

		// If the XP booster object is not on this path, the whole booster setup is skipped and
		// _go_exp_booster stays unset.
		if (null != GameObject.Find ("BottomCanvas/MachineType01BottomUIPos/MachineType01BottomUI/XPBoosterPos/XPBooster")) {
			_go_exp_booster = GameObject.Find ("BottomCanvas/MachineType01BottomUIPos/MachineType01BottomUI/XPBoosterPos/XPBooster").gameObject;
			_txt_exp_booster_time = _go_exp_booster.transform.Find ("XPBoosterTime/TimeText").GetComponent<TextExt> ();

			// Puts the booster back at the centre of its XPBoosterPos parent before the countdown
			// starts.
			_go_exp_booster.transform.localPosition = Vector3.zero; 

			set_exp_booster ();
		}
	}


	// xp booster
	protected GameObject _go_exp_booster;
	protected TextExt _txt_exp_booster_time;
	private MachineBottomUI _machine_botton_ui;
	/// <summary>
	/// Stops the coroutine by name before restarting it, so only one countdown runs; the string
	/// form of StopCoroutine only stops coroutines that were started by name, as this one is.
	/// </summary>
	public void set_exp_booster()
	{
		StopCoroutine ("event_check_active_xp_booster");
		StartCoroutine ("event_check_active_xp_booster");
	}
	/// <summary>
	/// Waits one frame at a time until the bottom UI has user data, then reads the expiry timestamp
	/// at slot 2 of _item_expire; if it is set, it shows the booster, marks the exp-up item as in
	/// use and updates the gauge, ticks once per second until the current timestamp reaches the
	/// expiry, and then hides the booster and clears the flag; if no expiry is set it hides
	/// everything at once.
	/// </summary>
	public IEnumerator event_check_active_xp_booster()
	{
		if (_machine_botton_ui == null) {
			_machine_botton_ui = FindObjectOfType<MachineBottomUI> ();
		} 
		while (_machine_botton_ui.get_user_data == null) {
			yield return null;
		}

		if (GlobalInstance.Instance.data._item_expire != null &&
			GlobalInstance.Instance.data._item_expire [2] > 0) {
			_go_exp_booster.SetActive (true);
			GlobalInstance.Instance.data.mine.set_exp_up_item_use = true;
			FindObjectOfType<MachineBottomUI> ().get_user_data.set_exp_up_item_gage (GlobalInstance.Instance.data.mine.get_exp_up_item_use);

			// The expiry is tested before subtracting because the values are ulong: now >= expiry
			// gives 0, not a wrapped-around huge number.
			ulong time_gap = 0;

			if (GlobalInstance.Instance.data._item_expire != null) {
				if (GlobalInstance.Instance.data._item_expire [2] > 0) {
					time_gap = Core.Instance.timestamp ();
					if (GlobalInstance.Instance.data._item_expire [2] <= time_gap) {
						time_gap = 0;
					} else {
						time_gap = GlobalInstance.Instance.data._item_expire [2] - time_gap;
					}
				}
			}

			// Each tick takes the remaining time from the current timestamp rather than
			// decrementing a counter, so a late frame or a pause does not make the display drift.
			if (0 < time_gap) {
				while (true) {
					time_gap = Core.Instance.timestamp ();
					if (GlobalInstance.Instance.data._item_expire [2] <= time_gap) {
						time_gap = 0;
						break;
					}

					time_gap = GlobalInstance.Instance.data._item_expire [2] - time_gap;

					// Display bands: 172800 s or more shows whole days, e.g. 200000 / 86400 = 2;
					// 86400–172799 uses the one-day string; 5000 s shows "01 H 23 M" (5000 / 3600
					// = 1, 1400 / 60 = 23); 125 s shows "02 M 05 S"; under 60 s shows only
					// seconds.
					if (172800 <= time_gap) {
						_txt_exp_booster_time.text = ( time_gap / 86400 ).ToString() + StringPack.Instance.STRING_DAYS_LEFT;
					} else if (86400 <= time_gap) {
						_txt_exp_booster_time.text = StringPack.Instance.STRING_1DAY_LEFT;
					} else if (3600 <= time_gap) {
						_txt_exp_booster_time.text = string.Format ("{0:00} H {1:00} M", time_gap / 3600, (time_gap % 3600) / 60);
					} else if (60 <= time_gap) {
						_txt_exp_booster_time.text = string.Format ("{0:00} M {1:00} S", time_gap / 60, time_gap % 60);
					} else {
						_txt_exp_booster_time.text = string.Format ("{0:00} S", (time_gap % 60));
					}
					yield return _wfs_1f;
				}
				_go_exp_booster.SetActive (false);
				GlobalInstance.Instance.data.mine.set_exp_up_item_use = false;
				FindObjectOfType<MachineBottomUI> ().get_user_data.set_exp_up_item_gage (GlobalInstance.Instance.data.mine.get_exp_up_item_use);
			}
		} else {
			_go_exp_booster.SetActive (false);
			GlobalInstance.Instance.data.mine.set_exp_up_item_use = false;
			FindObjectOfType<MachineBottomUI> ().get_user_data.set_exp_up_item_gage (GlobalInstance.Instance.data.mine.get_exp_up_item_use);
			yield break;
		}
	}

	/// <summary>
	/// Acts only while the reels are in SPIN and only once per spin; the stop coroutine runs on
	/// this MonoBehaviour, so disabling this object would also stop it.
	/// </summary>
	public void ClickReelStopBtn()
	{
		if (isStopOn)
			return;
		if (sSlotManager.GameStatus != eSLGameStatus.SPIN)																	// 강제 정지 버튼을 눌렀지만.. 서버응답이 없는등의 이유로 스탑이 되지 않을경우(잠시뒤릴 ?기다려 주세여)
			return;
		isStopOn = true;
		StartCoroutine(sReelManager.ImmediatelyStopReel());                                                                 // Reel 돌아 가는거 강제로 멈추게 할때 이코루틴 사용함.
	}



	// 스핀 버튼 누를 때.
	public void ClickSpinBtn()
	{
		// Taps are ignored until the object pool has loaded, during free spins or respins, and in
		// any phase other than READY.
		if (sSlotManager.isObjectPoolOn == false)	// 로딩중에 스핀이 되면 좀 이상하다
			return;
		if(sSlotManager.eSpin != eSpinType.NORMAL)	//프리 스핀이나 리 스핀 중일때는 움직이지 않음.
			return;
		if (sSlotManager.GameStatus != eSLGameStatus.READY)
			return;

		// Removes the dark reel background left from the previous win before the new spin starts.
		set_win_reel_bg(false);		// 강제로 검정 배경 제거.
		// Moving to SPIN_READY before SpinClick makes a second quick tap fail the READY check
		// above.
		sSlotManager.GameStatus = eSLGameStatus.SPIN_READY;
		sSlotManager.SpinClick();
	}
	// 스핀 SKIP 버튼 누를 때.
	public void ClickSkipBtn()
	{
		// Has no phase check; the flag stays set until InitNextReelGameParam, and the skip is also
		// forwarded to the respin and free-spin handlers when they exist.
		isSkipOn = true;

		sReelManager.SkipFunctionOn();

		if (sSlotRespin != null)
			sSlotRespin.click_result_skip();    // 리스핀 중에 스킵을 할 경우 발생 되는 문제 해결용.

		if (sSlotFreeSpin != null)
			sSlotFreeSpin.ClickResultSkip();	// 프리 스핀 중에 스킵을 할 경우 발생 되는 문제 해결용.
	}

	/// <summary>
	/// Long press from READY starts auto-spin: shows the auto-spin stop button (index 3), sets the
	/// flag and moves on to the next spin.
	/// </summary>
	public void ClickLongSpinBtn()
	{
		if (sSlotManager.GameStatus != eSLGameStatus.READY)
			return;

		ChangeSpinBtn(3);								// << 오토 스핀 중지 버튼으로 바뀜
		sSlotManager.GetAutoSpin = true;

		sSlotManager.move_next_spin();
	}

	public void ChangeSpinBtn(int _nBtnIndex)
	{
		ObjOnOffControl(arrGoSpinBtn, _nBtnIndex);
	}

	/// <summary>
	/// Clears the auto-spin flag first, then ChangeAutoSpinOff picks the button from the current
	/// phase.
	/// </summary>
	public void ClickAutoSpinOff()             // << 오토 스핀 중지 버튼을 누르는 이벤트는 오토 스핀을 체크 하면 호출이 된다!?
	{
		sSlotManager.GetAutoSpin = false;
		ChangeAutoSpinOff();
	}

	/// <summary>
	///  오토 스핀 끌때 버튼을 바꿔 주는 함수.
	/// </summary>
	public void ChangeAutoSpinOff()
	{
		// SPIN_READY or SPIN gives button 1; SPIN_WIN_SEQUENCE gives the skip button unless the
		// double-win item is in use; READY gives button 0; in any other phase the button is left
		// as it is.
		if ((sSlotManager.GameStatus == eSLGameStatus.SPIN_READY || sSlotManager.GameStatus == eSLGameStatus.SPIN) == true)
			ChangeSpinBtn(1);    // 스핀 전 스핀 버튼으로..
		else if(sSlotManager.GameStatus == eSLGameStatus.SPIN_WIN_SEQUENCE && sReelManager.get_use_double_win_up == false)
		{
			// <<< 더블업 아이템 사용중일 때에는 스킵 버튼으로 바뀌지 않게 한다. 
				ChangeSpinBtn(SpinState.SPIN_GAIN_COIN);    // 상금 연출 시작 되면 스킵으로..
		}	
		else if (sSlotManager.GameStatus == eSLGameStatus.READY)
			ChangeSpinBtn(0);    // 오토 스핀 취소 하면 다른 버튼으로 ( 스핀을 누르시면 미니게임에 참여 하실수 있습니다.)
	}

	/// <summary>
	/// Turns off every non-null entry and then turns on only the one at _nArray; null slots are
	/// skipped, and an index outside the array throws IndexOutOfRangeException.
	/// </summary>
	public void ObjOnOffControl(GameObject[] _arrGoTarget, int _nArray)
	{
		for (int nCount = 0; nCount < _arrGoTarget.Length; nCount++)
		{
			if (_arrGoTarget[nCount] != null)
				_arrGoTarget[nCount].SetActive(false);
		}
		if (_arrGoTarget[_nArray] != null)
			_arrGoTarget[_nArray].SetActive(true);
	}

	/// <summary>
	/// 오토 스핀 on off 한번씩 더보여줌
	/// </summary>
	public void ChangeEnableAutoSpinBtn()
	{
		// 상황에 맞게 종료 버튼으로 바꾸거나
		if (sSlotManager.GetAutoSpin) {
			// Shows the auto-spin stop button (3) while auto-spin is on, otherwise the normal
			// ready button (0).
			ChangeSpinBtn (3);
		} else {
			ChangeSpinBtn (0);
		}
	}

	/// <summary>
	/// Resets the per-spin stop and skip flags; without this call ClickReelStopBtn would keep
	/// ignoring taps on later spins.
	/// </summary>
	public void InitNextReelGameParam()
	{
		isStopOn = false;
		isSkipOn = false;
	}

	/// <summary>
	/// isShow=true	: 기계가 화면 가운데 위치
	/// isShow=false	: 베팅,스핀버튼을 보기위해서 화면오른쪽으로 빠짐
	/// </summary>
	public bool set_top_animation_canvas_object(bool _isShow)
	{
		// Returns true only when the requested state differs from the last one; hiding moves the
		// jackpot image to y 1200, its text to y 900 and the first game-info item to x -1000 over
		// 0.5 s, and showing tweens them back to the positions saved by InsGameOk.
		float _fTweenTime = 0.5f;
		if (isTopAnimationCanvasParam != _isShow)
		{
			isTopAnimationCanvasParam = _isShow;
			if (!_isShow)
			{
				// 현재 안쓰는 기계는 아래 참조
				// 슬롯시계 : top canvas 영역 전체 사용안함 
				// 슬롯GREAT27 : top sceen 만 체크 하면 된다. 
				// 슬롯PHEONIX : top 과 gameinfo 만 안 사용
				// 슬롯HOTJUICY27 :숫자 캔버스에 있는 sceen gameinfo 만 안 사용
				// 슬롯Owls : sceen 만 사용

				if (goJackPot != null)
				{
					LeanTween.moveLocalY(goJackPot,	1200f, _fTweenTime).setEase(LeanTweenType.animationCurve);
					if (goTxtJackPot != null)
						LeanTween.moveLocalY(goTxtJackPot,	900f, _fTweenTime).setEase(LeanTweenType.animationCurve);
				}
				if (goGameInfo != null &&
					goGameInfo.Length > 0)
				{
					if( goGameInfo[0] != null )
						LeanTween.moveLocalX(goGameInfo[0],		-1000f, _fTweenTime).setEase(LeanTweenType.animationCurve);
				}
			}
			else
			{
				if (goJackPot != null)
				{
					LeanTween.moveLocalY(goJackPot,	fJackPotYpos, _fTweenTime).setEase(LeanTweenType.animationCurve);
					if (goTxtJackPot != null)
						LeanTween.moveLocalY(goTxtJackPot,	fTxtJackPotYpos, _fTweenTime).setEase(LeanTweenType.animationCurve);
				}
				if (goGameInfo != null &&
					goGameInfo.Length > 0)
				{
					// Starting from 0 with three entries, successive shows give 1, 2, 1, 2…,
					// because the index wraps to 1 and not to 0.
					iGameInfoShowIndex++;
					if (iGameInfoShowIndex >= goGameInfo.Length)
						iGameInfoShowIndex = 1;
					for( int i = 0; i < goGameInfo.Length; i++ )
					{
						if( goGameInfo[i] == null )
							continue;
					}
					if (goGameInfo[0] != null)
						LeanTween.moveLocalX(goGameInfo[0],		fGameInfoBtnXpos, _fTweenTime).setEase(LeanTweenType.animationCurve);
				}
			}
            // Called only when the state has changed, so subclasses that override the hook receive
            // each change once.
            MoveSpecialWindow(_isShow);
            return true;
        }
		return false;
	}

	/// <summary>
	/// 배팅 금액 고려 하여 타입 Table Or Setting 에 따라 보여 주는 영역을 변경
	/// Tab 모드 에서만 해당.
	/// </summary>
	public void ClickBetBtn(int click_index_ = -1)
	{
		// Works only in READY with a non-empty bet list; -1 opens the table at the current bet, -2
		// selects the maximum bet, and any other value opens the table and selects that index; the
		// SlotBetTable is looked up once by path and cached.
		if (sSlotManager.GameStatus != eSLGameStatus.READY)
		{
			return;
		}
		if(sSlotManager.liBetInfo != null && 0 < sSlotManager.liBetInfo.Count)
		{
			if( click_index_ == -1 )
			{
				if( null == _slot_bet_table )
					_slot_bet_table = GameObject.Find("MachineType01BottomUIPos/MachineType01BottomUI/BetUI").GetComponent<SlotBetTable>();

				_slot_bet_table.gameObject.SetActive( true );
				_slot_bet_table.SetOnBetTable( sSlotManager.liBetInfo, sSlotManager._bet_select_index );
			}
			else if( click_index_ == -2 )
			{
				if( null == _slot_bet_table )
					_slot_bet_table = GameObject.Find("MachineType01BottomUIPos/MachineType01BottomUI/BetUI").GetComponent<SlotBetTable>();

				_slot_bet_table.gameObject.SetActive( true );

				_slot_bet_table.ClickMaxBetBtn( sSlotManager.liBetInfo );
			}
			else
			{
				if( null == _slot_bet_table )
					_slot_bet_table = GameObject.Find("MachineType01BottomUIPos/MachineType01BottomUI/BetUI").GetComponent<SlotBetTable>();

				_slot_bet_table.gameObject.SetActive( true );

				_slot_bet_table.SetOnBetTable( sSlotManager.liBetInfo, click_index_ );
				_slot_bet_table.select_item( click_index_ );
			}
		}
	}

	public void ClickBetDown()
	{
		// Only steps down from an index above 0; going down from 0 would produce -1, which
		// ClickBetBtn treats as "open the table".
		if( 0 < sSlotManager._bet_select_index)
		{
			int new_bet_index_ = sSlotManager._bet_select_index - 1;
			if( null == _slot_bet_table )
				_slot_bet_table = GameObject.Find("MachineType01BottomUIPos/MachineType01BottomUI/BetUI").GetComponent<SlotBetTable>();
			_slot_bet_table.gameObject.SetActive( true );

			get_bottom_ui_text().off_player_spin_guide_btn();
			ClickBetBtn(new_bet_index_);
		}
	}

	public void ClickBetUp()
	{
		if( null == _slot_bet_table )
			_slot_bet_table = GameObject.Find("MachineType01BottomUIPos/MachineType01BottomUI/BetUI").GetComponent<SlotBetTable>();
		// No upper limit is checked here; enable_bet_up_down_btn disables the up button when the
		// next index is not allowed, and the index itself is passed to ClickBetBtn and
		// SlotBetTable.
		int new_bet_index_ = sSlotManager._bet_select_index + 1;

		get_bottom_ui_text().off_player_spin_guide_btn();
		_slot_bet_table.gameObject.SetActive( true );
		ClickBetBtn(new_bet_index_);
	} 

	/// <summary>
	/// True only for an index from 0 to 36 whose bet entry opens at or below the player's level and
	/// closes above it; e.g. level 20 with open level 10 and close level 50 gives true, and with
	/// close level 20 gives false.
	/// </summary>
	private bool check_show_bet_select_by_new_bet_index(int new_bet_index_)
	{
		if( 36 < new_bet_index_ || 0 > new_bet_index_ )
			return false;
		if( core.foundation.CSingleton<GlobalInstance>.Instance.data._lobby_content_list._bet_info[new_bet_index_]._open_level <= core.foundation.CSingleton<GlobalInstance>.Instance.data.mine._level &&
			core.foundation.CSingleton<GlobalInstance>.Instance.data._lobby_content_list._bet_info[new_bet_index_]._close_level > core.foundation.CSingleton<GlobalInstance>.Instance.data.mine._level )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	///  슬롯 mainscene 일때 베팅업, 베팅다운 비 활성 판단 함수
	/// </summary>
	public void enable_bet_up_down_btn()
	{
		// Checks the two neighbouring bet indices; at index 0 the down check receives -1 and so
		// disables the down button.
		int my_bet_index_ = sSlotManager._bet_select_index;

		machineBottomUI.enable_btn_bet_up( check_show_bet_select_by_new_bet_index( my_bet_index_ + 1 ) );
		machineBottomUI.enable_btn_bet_down( check_show_bet_select_by_new_bet_index( my_bet_index_ - 1 ) );
	}

	/// <summary>
	/// 테이블 보이는 상태에서 스킵 스핀 할 수 있도록 처리 하였음
	/// </summary>
	public void ClickBoard()
	{
		// Taps on the board work like the button for the current phase; SPIN_READY and
		// SPIN_ROLL_END ignore them.
		switch (sSlotManager.GameStatus)
		{
			case eSLGameStatus.READY:
				ClickSpinBtn();
				break;
			case eSLGameStatus.SPIN_READY:
				break;
			case eSLGameStatus.SPIN:
				ClickReelStopBtn();
				break;
			case eSLGameStatus.SPIN_ROLL_END:
				break;
			case eSLGameStatus.SPIN_WIN_SEQUENCE:
			{
				// Skips only while the skip button is visible, so no skip happens when the
				// double-win item kept that button hidden.
				if( arrGoSpinBtn[SpinState.SPIN_GAIN_COIN].gameObject.activeSelf )		// 보여지고 있을 경우에만 스킵이 동작해야 함
					ClickSkipBtn();
				break;
			}
		}
	}

	/// <summary>
	/// 배팅금액 배팅테이블에서 배팅금액 결정 했을때 배팅금액 뜰 정보 저장함.
	/// 리스핀일때는 호출되지 않게 수정. 140813
	/// 총상금
	/// </summary>
	public bool ClickBetOkBtn(int select_bet_index_)
	{
		// The index is not range-checked here; the method updates the displayed total bet, the
		// selected index and the common resources, in that order, and always returns true.
		UInt64 total_bet_ = sSlotManager.liBetInfo[select_bet_index_].get_total_bet();
		_txt_total_bet.text = StringKit.numberToString( total_bet_ , (int)StringKit.MONEY_VIEW_TYPE.SECOND_BET, 0);

		sSlotManager._bet_select_index = select_bet_index_;

		SlotCommonResources.Instance.SetTotalBet( total_bet_ , sSlotManager.liBetInfo[select_bet_index_].get_id());

		return true;
	}

	/// <summary>
	/// 페이 테이블 누를때.
	/// </summary>
	public void ClickPayTableBtn()
	{
		// The popup is cast with as, so a prefab without PopPayTable would give null before setup
		// is called.
		PopPayTable info = GlobalInstance.Instance.popupManager.CreatePopup("MachineCommonPopup/PayTable") as PopPayTable;
		info.setup();
		info.Show();
	}
	#region 위쪽 상금획득
	slot_machine.SlotMiddleWinScore _slot_middle_win;
	public slot_machine.SlotMiddleWinScore register_slot_middle_win { set { _slot_middle_win = value; } }
	private UnityEngine.Animator _ani_double_win;
	/// <summary>
	/// Holds the coin-counting sound so that a skip in SetAniWinGold can stop it early.
	/// </summary>
	protected AudioSource asWinMoney;
	/// <summary>
	/// 현금 먹을 때 상금을 위로 보여주는 텍스트
	/// </summary>
	/// <param name="_isOn"></param>
	/// <param name="_lWinMoney"></param>
	/// <param name="_isSkip"></param>
	public void SetAniWinGold(bool _isOn, UInt64 _lWinMoney = 0, bool _isSkip = false)
	{
		// Off hides the amount at once; a skip jumps the tween to its end, shows the final amount,
		// stops the counting sound and hides the amount after 1.5 s; a normal call plays the
		// counting sound, tweens up from 0 and hides after 2.3 s.
		if (_isOn == false)
		{
			goWinGoldAni.SetActive(false);
			return;
		}

		goWinGoldAni.SetActive(true);
		if (_isSkip == true)
		{
			ImgFWinAniGold.set_duration_max();
			ImgFWinAniGold.SetString( _lWinMoney, StringKit.MONEY_VIEW_TYPE.STR_WITH_COMMA);
			if (asWinMoney != null)
			{
				asWinMoney.Stop();
				asWinMoney = null;
			}
			// Any pending hide is cancelled first, so a timer left from an earlier win cannot hide
			// this new amount too early.
			if (IsInvoking("EndWinGoldAni"))
				CancelInvoke("EndWinGoldAni");
			Invoke("EndWinGoldAni", 1.5f);
		}
		else
		{
			asWinMoney = SoundPlayer.Instance.play_sound( sSlotManager.sSoundMnager.sndWindowCoinsCounting );
			ImgFWinAniGold.set_text_tween_gold( _lWinMoney, 0f );

			if (IsInvoking("EndWinGoldAni"))
				CancelInvoke("EndWinGoldAni");
			Invoke("EndWinGoldAni", 2.3f);
		}
	}

	/// <summary>
	/// Counts up to the base amount first, e.g. 1000 with multiplier 2 shows 500, waits 2 s, plays
	/// the "WinupCount" animation and then counts on to the full 1000.
	/// </summary>
	public IEnumerator event_set_ani_win_gold_double( UInt64 _lWinMoney = 0, uint n_multiple_double_win_ = 2 )
	{
		goWinGoldAni.SetActive(true);
		asWinMoney = SoundPlayer.Instance.play_sound( sSlotManager.sSoundMnager.sndWindowCoinsCounting );
		ImgFWinAniGold.set_text_tween_gold( _lWinMoney / n_multiple_double_win_, 0f );

		yield return new WaitForSeconds(2.0f);

		// The double-up animator is fetched from the middle win score on first use and kept for
		// later calls.
		if( _ani_double_win == null )
			_ani_double_win = _slot_middle_win.get_ani_double_up();

		if( _ani_double_win != null )
			_ani_double_win.Play("WinupCount");

		asWinMoney = SoundPlayer.Instance.play_sound( sSlotManager.sSoundMnager.sndWindowCoinsCounting );
		ImgFWinAniGold.set_text_tween_gold( _lWinMoney, 0f, true );
	}

	private void EndWinGoldAni()
	{
		goWinGoldAni.SetActive(false);
	}
	#endregion

	protected virtual void show_jackpot_ani()
	{
	}

	/// <summary>
	/// Big-win state shared with the collect and tap handlers: the countdown of the count-up, the
	/// hold until collect, a one-time skip latch, and the permission to skip, which is granted
	/// after 3 s.
	/// </summary>
	private float fBigWinWaitTime;
	private bool isBigWinWait;
	private bool isSkipBigWinWait;
	private bool isAbleSkipBigWin;

	// 영역 아래쪽 이미지 상금
	// 덩어리형 상금 증가 이펙트
	public IEnumerator SetAniBigWinGold(UInt64 _lWinMoney = 0, UInt64 l_use_social_bonus_player_code_ = 0)
	{
		isBigWinWait = true;
		isSkipBigWinWait = false;
		isAbleSkipBigWin = false;
		sSlotManager.get_send_packet.cs_send_big_win_type( sReelManager.get_slot_big_win_type );

		//isBigWinWait 이걸 _machine_common_eff2 을 이용해서 체크 했지만 팝업이 떠 있는 tab 일때 체크가 안되고, post 버그도 있어셔 수정함. 
		_machine_common_eff2.hide_share_posting();

		//120516 상금 획득 효과 배경변경
		if( sReelManager.get_slot_big_win_type != SLOT_BIG_WIN_TYPE.JACK_POT )
		{
			aniBigWin.gameObject.SetActive(true);
			aniBigWinCoin.gameObject.SetActive(true);
			imgFBigWinAniGold.gameObject.SetActive(false);
		}
		else
		{
			// The jackpot text UI is shown first only when no social bonus player code is given;
			// it stays for _jackpot_ui_show_time seconds, and only then are the jackpot animators
			// enabled.
			if( l_use_social_bonus_player_code_ == 0 )
			{
				ShowJackpotAni( true );
				show_jackpot_ani();
				// 잭팟 ui ( 텍스트 ) 연출 보여줌
				SoundPlayer.Instance.play_sound(sSlotManager.sSoundMnager.sndJackPotUI);
				yield return new WaitForSeconds( _jackpot_ui_show_time );
				ShowJackpotAni( false );
			}
			aniJackpot.gameObject.SetActive(true);
			aniJackpotCoin.gameObject.SetActive(true);
			imgFJackPotAniGold.gameObject.SetActive(false);
		}
		goBigWinBlackBg.SetActive(true);

		AudioSource asSnd = null;
		//////////////////// BGM OFF /////////////////////
		SoundPlayer.Instance.StopBgm();

		// Count-up time and wait time are equal for each type: JACK_POT 9 s, BIG 4, MEGA 5, ULTRA
		// 6, GRAND 7, EPIC 8; the big-win animators are restarted from time 0 in the type's state,
		// and the jackpot animators are not played here.
		if( sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.JACK_POT)
		{
			asSnd = SoundPlayer.Instance.play_sound(sSlotManager.sSoundMnager.sndJackpot);
			imgFJackPotAniGold.SetTweeningTime = 9f;
			fBigWinWaitTime = 9f;
		}
		else if( sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.BIG_WIN)
		{
			asSnd = SoundPlayer.Instance.play_sound(sSlotManager.sSoundMnager.sndBigWin);
			aniBigWin.Play("BigWin", 0, 0);
			aniBigWinCoin.Play("BigWin", 0, 0);
			imgFBigWinAniGold.SetTweeningTime = 4f;
			fBigWinWaitTime = 4f;
		}
		else if( sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.MEGA_WIN)
		{
			asSnd = SoundPlayer.Instance.play_sound(sSlotManager.sSoundMnager.sndMegaWin);
			aniBigWin.Play("MegaWin", 0, 0);
			aniBigWinCoin.Play("MegaWin", 0, 0);
			imgFBigWinAniGold.SetTweeningTime = 5f;
			fBigWinWaitTime = 5f;
		}
		else if( sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.ULTRA_WIN)
		{
			asSnd = SoundPlayer.Instance.play_sound(sSlotManager.sSoundMnager.sndUltraWin);
			aniBigWin.Play("UltraWin", 0, 0);
			aniBigWinCoin.Play("UltraWin", 0, 0);
			imgFBigWinAniGold.SetTweeningTime = 6f;
			fBigWinWaitTime = 6f;
		}
		else if( sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.GRAND_WIN)
		{
			asSnd = SoundPlayer.Instance.play_sound(sSlotManager.sSoundMnager.sndGrandWin);
			aniBigWin.Play("GrandWin", 0, 0);
			aniBigWinCoin.Play("GrandWin", 0, 0);
			imgFBigWinAniGold.SetTweeningTime = 7f;
			fBigWinWaitTime = 7f;
		}
		else if( sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.EPIC_WIN)
		{
			asSnd = SoundPlayer.Instance.play_sound(sSlotManager.sSoundMnager.sndEpicWin);
			aniBigWin.Play("EpicWin", 0, 0);
			aniBigWinCoin.Play("EpicWin", 0, 0);
			imgFBigWinAniGold.SetTweeningTime = 8f;
			fBigWinWaitTime = 8f;
		}

		// The count-up starts 1 s after the intro, with the counting sound; the fixed large value
		// passed to set_text_tween_gold is the same for both paths.
		yield return new WaitForSeconds(1f);
		AudioSource asCountingCoin = SoundPlayer.Instance.play_sound(sSlotManager.sSoundMnager.sndCoinsCounting);
		if( sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.JACK_POT )
		{
			imgFJackPotAniGold.gameObject.SetActive(true);
			imgFJackPotAniGold.set_text_tween_gold( _lWinMoney, 0f, false, 1000000000000 );
		}
		else
		{
			imgFBigWinAniGold.gameObject.SetActive(true);
			imgFBigWinAniGold.set_text_tween_gold( _lWinMoney, 0f, false, 1000000000000 );
		}

		yield return new WaitForSeconds(0.1f);

		float f_skip_able_time = 0f;

		// Counts down by frame time; once 3 s have passed a background tap may skip, and
		// ClickBigWinBlackBg sets fBigWinWaitTime to 0 to end the loop early, e.g. a 4 s big win
		// can be skipped during its last second.
		while (fBigWinWaitTime > 0)
		{
			fBigWinWaitTime -= Time.deltaTime;
			f_skip_able_time += Time.deltaTime;
			if( 3f <= f_skip_able_time )
				isAbleSkipBigWin = true;

			yield return null;
		}

		if (asCountingCoin != null)
			asCountingCoin.Stop();
		SoundPlayer.Instance.play_sound(sSlotManager.sSoundMnager.sndCoinsCountEnd);

		// The share type is JACK_POT for jackpots, SHARE for epic wins and NONE for the others;
		// the 10 s auto-collect coroutine then starts, and the collect button can end it sooner.
		if( sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.JACK_POT )
		{
			_machine_common_eff2.set_share_posting( (int)SHOUT_TYPE.JACK_POT, _lWinMoney );

			StartCoroutine("EndJackpotAni");
		}
		else
		{
			if( sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.EPIC_WIN )
				_machine_common_eff2.set_share_posting( (int)SHOUT_TYPE.SHARE, _lWinMoney );
			else
				_machine_common_eff2.set_share_posting( (int)SHOUT_TYPE.NONE, _lWinMoney );

			StartCoroutine("EndBigWinAni");
		}

		// Stays here until a collect handler clears isBigWinWait, either by the button or by the
		// 10 s timer.
		while( isBigWinWait == true )
		{
			yield return null;
		}

		if (asSnd != null)
			asSnd.Stop();

		// Only the first seated colleague with a non-zero player code triggers a message, and then
		// the loop stops; with no such colleague no social message is shown.
		var sc_manager_ = sSlotManager.get_slot_colleague_manager;
		for( int i = 0; i < sc_manager_.arrSSlotColleague.Length; i++ )
		{
			if( null == sc_manager_.get_table_info( i ) )
				continue;
			if( 0 == sc_manager_.get_table_info( i )._body._player_code )
				continue;

			if( l_use_social_bonus_player_code_ == 0 || l_use_social_bonus_player_code_ == GlobalInstance.Instance.data.mine._playercode )
			{
				StartCoroutine( machineBottomUI.get_social_text.show_social_around() );
			}
			else
			{
				show_help_bonus_thanks_message( l_use_social_bonus_player_code_ );
			}

			break;
		}

		// Returns only after the share posting has finished, so a caller that yields on this
		// coroutine also waits for posting.
		while( _machine_common_eff2.get_share_posting_wait )
		{
			yield return null;
		}
	}

	public void show_help_bonus_thanks_message( UInt64 l_use_social_bonus_player_code_ )
	{
		// No thanks message is shown when the bonus came from the player themself.
		if( l_use_social_bonus_player_code_ == GlobalInstance.Instance.data.mine._playercode )
			return;
		StartCoroutine( machineBottomUI.get_social_text.show_share_bonus( l_use_social_bonus_player_code_ ) );
	}

	/// <summary>
	/// Started by name, so ClickBigWinAniCollectBtn can stop it by name and a 10 s timer left over
	/// cannot collect a later big win.
	/// </summary>
	IEnumerator EndBigWinAni()
	{
		yield return new WaitForSeconds(10f);
		ClickBigWinAniCollectBtn();
	}
	IEnumerator EndJackpotAni()
	{
		yield return new WaitForSeconds(10f);
		ClickJackpotAniCollectBtn();
	}

	/// <summary>
	/// Clearing all the wait values lets both waiting loops in SetAniBigWinGold finish.
	/// </summary>
	public void ClickBigWinAniCollectBtn()
	{
		StopCoroutine("EndBigWinAni");
		aniBigWin.gameObject.SetActive(false);
		aniBigWinCoin.gameObject.SetActive(false);
		goBigWinBlackBg.SetActive(false);
		fBigWinWaitTime = 0;
		isAbleSkipBigWin = false;
		isBigWinWait = false;
	}

	public void ClickJackpotAniCollectBtn()
	{
		StopCoroutine("EndJackpotAni");
		aniJackpot.gameObject.SetActive(false);
		aniJackpotCoin.gameObject.SetActive(false);
		goBigWinBlackBg.SetActive(false);
		fBigWinWaitTime = 0;
		isAbleSkipBigWin = false;
		isBigWinWait = false;
	}

	void OffFiveOfKind()
	{
		goBigWinBlackBg.SetActive(false);
		goFiveOfKind.SetActive(false);
		// Resets the reel manager's five-of-kind timer along with hiding the logo and dark
		// background.
		sReelManager.SetFiveOfKindTime = 0f;
	}

	/// <summary>
	/// idle_ani 에서 배경을 터치할 때 발생 되는 함수.
	/// 빅윈 or 잭팟출력 중
	/// </summary>
	public void ClickBigWinBlackBg()
	{
		// Five-of-kind closes at once; for other wins a single skip is allowed after the 3 s mark:
		// it plays the type's End state, jumps the count-up to its final value and sets the
		// remaining wait to 0.
		if (sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.FIVE_OK_KIND)
		{
			OffFiveOfKind();
		}
		else if (isSkipBigWinWait == false && isAbleSkipBigWin == true)
		{
			isSkipBigWinWait = true;

			if( sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.BIG_WIN)
			{
				aniBigWin.Play("BigWinEnd", 0, 0);
				aniBigWinCoin.Play("BigWinEnd", 0, 0);
			}
			else if( sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.MEGA_WIN)
			{
				aniBigWin.Play("MegaWinEnd", 0, 0);
				aniBigWinCoin.Play("MegaWinEnd", 0, 0);
			}
			else if( sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.ULTRA_WIN)
			{
				aniBigWin.Play("UltraWinEnd", 0, 0);
				aniBigWinCoin.Play("UltraWinEnd", 0, 0);
			}
			else if( sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.GRAND_WIN)
			{
				aniBigWin.Play("GrandWinEnd", 0, 0);
				aniBigWinCoin.Play("GrandWinEnd", 0, 0);
			}
			else if( sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.EPIC_WIN)
			{
				aniBigWin.Play("EpicWinEnd", 0, 0);
				aniBigWinCoin.Play("EpicWinEnd", 0, 0);
			}

			//ClickJackpotAniCollectBtn 여기 코드를 else 로 이동 함. jackpot 보여 줄 때 오브젝트 켜지지 않은 상태에서 Play 해서 에러 남( ui 보여주기 때문에 )
			if( sReelManager.get_slot_big_win_type == SLOT_BIG_WIN_TYPE.JACK_POT)
			{
				// While the jackpot text intro is still running the jackpot animator is inactive,
				// so the skip latch is released and a later tap can try again.
				if( aniJackpot.gameObject.activeSelf == false )
				{
					isSkipBigWinWait = false;
					return;
				}

				imgFJackPotAniGold.set_duration_max();

				aniJackpot.Play("JackpotWinEFFEnd", 0, 0);
				aniJackpotCoin.Play("JackpotWinEFFEnd", 0, 0);
			}
			else
			{
				imgFBigWinAniGold.set_duration_max();
			}

			fBigWinWaitTime = 0;
		}// ~ else if
	}

	private bool isReelBgOn = false;
	/// <summary>
	/// Does nothing without an animator or when the state would not change; switching off plays the
	/// default state but leaves the animator enabled.
	/// </summary>
	public void set_win_reel_bg(bool _isSetOn)
	{
		if (aniReelBlackBg == null)
		{
			return;
		}

		if (isReelBgOn == _isSetOn)
		{
			return;
		}

		if (_isSetOn)
		{
			aniReelBlackBg.Play("ReelBGWinEFF", 0, 0f);
			aniReelBlackBg.enabled = true;
			isReelBgOn = true;
		}
		else
		{
			aniReelBlackBg.Play("ReelBGDefaultEFF", 0, 0f);
			isReelBgOn = false;
		}
	}

	private Vector3 v3SpinBtnDownPos;
	private Vector3[] arrV3SpinBtnUpPos;
	/// <summary>
	/// Saves the rest positions of all SPIN text images on the first call; a press moves the image
	/// to rest minus _v2Pos, e.g. rest (10, 5) and offset (0, 3) give (10, 2), and a release puts
	/// it back at rest.
	/// </summary>
	public void SpinBtnPointerDown(int _nIndex, bool _isPush, Vector2 _v2Pos)
	{
		if (arrV3SpinBtnUpPos == null)
		{
			arrV3SpinBtnUpPos = new Vector3[arrTrsSpinTxtImg.Length];
			for (int nCount = 0; nCount < arrTrsSpinTxtImg.Length; nCount++)
			{
				arrV3SpinBtnUpPos[nCount] = arrTrsSpinTxtImg[nCount].localPosition;
			}
		}

		if (!_isPush)
		{
			arrTrsSpinTxtImg[_nIndex].localPosition = arrV3SpinBtnUpPos[_nIndex];
		}
		else
		{
			float _x = arrV3SpinBtnUpPos[_nIndex].x - _v2Pos.x;
			float _y = arrV3SpinBtnUpPos[_nIndex].y - _v2Pos.y;
			v3SpinBtnDownPos.Set(_x, _y, 0f);
			arrTrsSpinTxtImg[_nIndex].localPosition = v3SpinBtnDownPos;
		}
	}

	/// <summary>
	/// Makes three animator slots; without ImmutableObject in the scene it returns with them empty,
	/// otherwise it binds the two machine cameras and the effect camera, finds MachineCamera03 and
	/// resets all four to local position 0.
	/// </summary>
	public void InitCameraShow(bool _isSmall)
	{
		if (arrAniCamera == null)
			arrAniCamera = new Animator[3];                                 

		if (GameObject.Find ("ImmutableObject") == null)
			return;
				
		arrAniCamera[0] = GameObject.Find ("ImmutableObject/Cameras/MachineCamera01").GetComponent<Animator> ();
		arrAniCamera[1] = GameObject.Find ("ImmutableObject/Cameras/MachineCamera02").GetComponent<Animator> ();
		arrAniCamera[2] = GameObject.Find ("ImmutableObject/Cameras/EffectCamera01").GetComponent<Animator> ();
		_trs_machine_camera_03 = GameObject.Find ("ImmutableObject/Cameras/MachineCamera03").transform;

		arrAniCamera[0].transform.localPosition = Vector3.zero;
		arrAniCamera[1].transform.localPosition = Vector3.zero;
		arrAniCamera[2].transform.localPosition = Vector3.zero;
		_trs_machine_camera_03.localPosition = Vector3.zero;
	}

	/// <summary>
	/// 카메라 줌 인, 줌 아웃 시키는 함수 _bCameraStatus 에 0은 확대, 1은 축소, 2는 아예 원상태
	/// </summary>
	public void SetEnlargeCamera(byte _bCameraStatus)
	{
		// Acts only when the requested status (0 zoom in, 1 zoom out, 2 default) differs from the
		// current one; an unknown or repeated status returns without change.
		string _strCameraState = string.Empty;
		if (_bCameraStatus == 0 &&
		    bTypeUseEnlargeCamera != 0)
		{
			bTypeUseEnlargeCamera = 0;
			_strCameraState = strEnlargeCameraAniName;
		}
		else if (_bCameraStatus == 1 &&
		         bTypeUseEnlargeCamera != 1)
		{
			bTypeUseEnlargeCamera = 1;
			_strCameraState = strReductionCameraAniName;
		}
		else if (_bCameraStatus == 2 &&
		         bTypeUseEnlargeCamera != 2)
		{
			bTypeUseEnlargeCamera = 2;
			_strCameraState = strExpandDefault;
		}
		else
			return;

		// 상금 획득 효과 위치로 인한 카메라 흔들림 제거.
		StopCoroutine("EventSetEnlargeCamera");

		// Stopping the earlier disable coroutine first stops it from switching the animators off
		// halfway through this new animation; the animators are enabled only for 1.1 s per change.
		for (int i = 0; i < arrAniCamera.Length; i++)
		{
			arrAniCamera[i].enabled = true;
			arrAniCamera[i].Play(_strCameraState, 0, 0.0f);
		}

		StartCoroutine("EventSetEnlargeCamera");
	}

	protected IEnumerator EventSetEnlargeCamera()
	{
		yield return new WaitForSeconds( 1.1f );

		for (int i = 0; i < arrAniCamera.Length; i++)
		{
			arrAniCamera[i].enabled = false;
		}
	}

	public byte GetEnlargeCamera
	{
		get
		{
			return bTypeUseEnlargeCamera;
		}
	}

	/// <summary>
	/// Refreshes the profile, makes sure the bottom UI references are set and writes the player
	/// level, in that order.
	/// </summary>
	public void SetMyInfo()
	{
		machineBottomUI.InitMyProfile( true );
		set_bottom_ui();
		set_my_level();
	}

	private TextExt txtMyLevel;
	public TextExt RegisterTxtMyLevel { set { txtMyLevel = value; } }
	[HideInInspector] public MachineBottomUI machineBottomUI;
	[HideInInspector] public MachineBottomUIText machineBottomUIText;
	// ( no line 1 scene 에 바뀜 )
	public virtual void set_bottom_ui()
	{
		// Finds the bottom UI and its text only while machineBottomUI is unset; if the text object
		// is missing it returns with machineBottomUIText still unset.
		if( machineBottomUI == null )
		{
			GameObject objBottomUI = GameObject.Find("BottomCanvas/MachineType01BottomUIPos/MachineType01BottomUI");
			if( objBottomUI == null )
				return;
			machineBottomUI = objBottomUI.GetComponent<MachineBottomUI>();

			objBottomUI = GameObject.Find("FontCanvas/MachineBottomUIText");
			if( objBottomUI == null )
				return;
			machineBottomUIText = objBottomUI.GetComponent<MachineBottomUIText>();
			machineBottomUIText.get_bottom_param();
		}
	}
	public MachineBottomUI get_bottom_ui()
	{
		if( machineBottomUI == null )
			set_bottom_ui();
		return machineBottomUI;
	}
	public MachineBottomUIText get_bottom_ui_text()
	{
		if( machineBottomUI == null )
			set_bottom_ui();
		return machineBottomUIText;
	}
	public void set_my_level()
	{
		txtMyLevel.text = BelraTia.GlobalInstance.Instance.data.mine._level.ToString ();
	}
	public void set_my_credit( UInt64 set_coin_, bool is_set_bet_up_down_enable_ = false )
	{
		// Writes the same amount to both the compact coin text and the total-credit text, then
		// sizes the credit box to the text width plus 40, e.g. text 160 wide gives a box 200 wide.
		_txt_my_coin.text = StringKit.numberToString( set_coin_,
			17,
			13 );
		txtTotalCredit.text = StringKit.numberToString( set_coin_,
			17,
			13 );

		if( null == _trs_total_credit )
			_trs_total_credit = txtTotalCredit.transform.parent.GetComponent<RectTransform>();
		_trs_total_credit.sizeDelta = new Vector2( 40f + txtTotalCredit.preferredWidth, _trs_total_credit.sizeDelta.y );

		if( is_set_bet_up_down_enable_ )
		{
			// Refreshing the bet buttons only on request lets a caller update credit without
			// re-checking the bet limits.
			enable_bet_up_down_btn();
		}
	}

	public void SetBetBtnNoTouch(bool _isNoTouch)
	{
		// Blocking turns each bet button image grey (0.43) and stops it receiving raycasts;
		// unblocking restores white and raycasts.
		goDisableBetBtn.SetActive(_isNoTouch);
		if (_isNoTouch)
		{
			for (int nCount = 0; nCount < arrImgDarknessBtn.Length; nCount++)
			{
				arrImgDarknessBtn[nCount].color = clNoTouchBtnOff;
				arrImgDarknessBtn[nCount].raycastTarget = false;
			}
		}
		else
		{
			for (int nCount = 0; nCount < arrImgDarknessBtn.Length; nCount++)
			{
				arrImgDarknessBtn[nCount].color = clNoTouchBtnOn;
				arrImgDarknessBtn[nCount].raycastTarget = true;
			}
		}
	}
	protected readonly Color clNoTouchBtnOff = new Color(0.43f	, 0.43f	, 0.43f	);	// 베팅 버튼 비활성화
	protected readonly Color clNoTouchBtnOn = new Color(1f		, 1f	, 1f	);	// 베팅 버튼 활성화

	public void SetReSpinTextAni(bool _isOn)
	{
		// The respin and free-spin effects share goStartBlackEffect, so turning either one off
		// also removes the dark background of the other.
		goStartBlackEffect.SetActive(_isOn);
		goStartReSpinEffect.SetActive(_isOn);
	}

	public void SetFreeSpinTextAni(bool _isOn)
	{
		goStartBlackEffect.SetActive(_isOn);
		goStartFreeSpinEffect.SetActive(_isOn);
	}

	public void ClickCredit()
	{
		// Shows the full coin amount with commas and resizes the box in the same way as
		// set_my_credit.
		goTotalCredit.SetActive(true);
		txtTotalCredit.text = StringKit.numberToString( sSlotManager._my_coin, (int)StringKit.MONEY_VIEW_TYPE.STR_WITH_COMMA, 0 );
		if( null == _trs_total_credit )
			_trs_total_credit = txtTotalCredit.transform.parent.GetComponent<RectTransform>();
		_trs_total_credit.sizeDelta = new Vector2( 40f + txtTotalCredit.preferredWidth, _trs_total_credit.sizeDelta.y );
	}

	public void ClickOffCredit()
	{
		goTotalCredit.SetActive(false);
	}

	/// <summary>
	/// 토탈 winning 0 표현 하는 함수.
	/// </summary>
	/// <param name="_nIndex"></param>
	public void set_win_text(int _nIndex)
	{
		// Only index 1 shows the total win; any other value hides it.
		if (_nIndex == 1) {
			_slot_total_win.set_show_total_win(true);
		}
		else
		{
			_slot_total_win.set_show_total_win(false);
		}
	}

	/// <summary>
	/// 토탈 winning 0 에서 숫자 보여 주고 변화 시킴. ( +=  )
	/// 한개의 라인의 최대 상금한도 이상의 상금이 쌓일 수 있어 해당 함수가 필요함.
	/// </summary>
	/// <param name="l_value_"></param>
	public void set_total_win( UInt64 l_value_ )
	{
		// Adds to the running total rather than replacing it, so wins can go beyond what one line
		// pays.
		_slot_total_win.set_total_win_plus( l_value_ );
	}

	private void SetWinAniGold()
	{
		goWinGoldAni.SetActive(true);
	}


	public void show_five_of_kind(bool _isShow)
	{
		// Allows a skip at once and shows the logo over the dark background; a background tap
		// closes it through OffFiveOfKind.
		isAbleSkipBigWin = true;
		goBigWinBlackBg.SetActive(_isShow);
		goFiveOfKind.SetActive(_isShow);
	}

	public void ClickMaxBet()
	{
		ClickBetBtn( -2 );
	}

	//-------------------------------------------------------------------------------------------------------------
	public void set_tutorial()
	{
		// Loads the tutorial prefab, places it under the popup canvas at scale 1 and position 0,
		// shows its collect button and sends a tracking event.
		GameObject go_tutorial_ = (GameObject)Instantiate( Resources.Load("Tutorial/Prefab/TutorialPopup") );
		Transform trs_	= go_tutorial_.transform;
		trs_.SetParent( GameObject.Find("PopupCanvasWithEFF/Popup").transform );
		trs_.localScale = Vector3.one;
		trs_.localPosition = Vector3.zero;
		trs_.GetComponent<PopSlotTutorial>().show_collect_btn();

		CSingleton<TrackingManager>.Instance.track((int)TrackingManager.TAG.TUTORIAL_SHOW, 
			delegate() {
				// The doubled braces are string.Format escapes, so the payload comes out as a
				// one-field JSON object with the user number.
				return string.Format("{{\"usn\":\"{0}\"}}", 
					GlobalInstance.Instance.data.mine._user_no);
			});
	}

	public void set_show_bet_price( UInt64 l_price_ )
	{
		// Uses the same format as ClickBetOkBtn but leaves the selected bet index unchanged.
		_txt_total_bet.text = StringKit.numberToString( l_price_ , (int)StringKit.MONEY_VIEW_TYPE.SECOND_BET, 0);
	}
}
