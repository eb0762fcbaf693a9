/*
 * Spins a vertical ring of pooled number symbols as a prize wheel and brings a chosen multiplier
 * to rest one slot below the leading "header" symbol. InitReelLine fills the ring from a stream of
 * multipliers. set_result_index stores the winning value and the end callback, SetReelTurnParm
 * sets timing and speed, and SpinLine starts the sequence. During a spin the header symbol is
 * moved either by a fixed speed each frame or by a LeanTween, the other symbols copy its per-frame
 * displacement, and symbols that fall below the bottom limit wrap to the top. When the spin timer
 * runs out, the result is written into the ring, the header eases to rest, the win effect plays
 * and the callback fires.
 */
using core.foundation;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelraTia;


public class BojphMegaWheel : MonoBehaviour
{

	/// <summary>
	/// Scene services are looked up once in MustRegisterReel, and later methods use them without
	/// null checks, so each one must exist in the scene when Awake runs.
	/// </summary>
	protected ReelControlManager sReelControl = null;
	protected SlotManager sSlotManager = null;
	protected ReelManager sReelManager = null;
	protected SlotObjManager sSlotObjManager = null;
	protected SlotFeature sSlotFeature = null;
	protected SlotReSpin sSlotReSpin = null;
	protected SlotFreeSpin sSlotFreeSpin = null;
	protected ReelEffect sReelEffect = null;
	protected Transform trsMy = null;

	/// <summary>
	/// Multiplier for each ring slot: entry i is what slot i shows, and CheckSymbolBottom reads it
	/// again whenever slot i wraps.
	/// </summary>
	protected List<uint> liNStreamData = null;

	protected int nResultType = -1;
	protected Symbol[] arrSymbol = null;
	protected int nReelIndex = 0;

	protected float fSpinDelayTime = 0f;
	protected float fSpinTime = 0f;
	protected float fSpinSpeed = 0f;
	/// <summary>
	/// Unscaled speed value last applied; ThrillChasingType2 ramps down from it.
	/// </summary>
	protected float fSpinSpeedIndex = 0f;
	/// <summary>
	/// Units per second that MoveHeaderSpin moves the header, always fBaseSpeed * speed value *
	/// 0.2.
	/// </summary>
	protected float fSpinCurrentSpeed = 0f;
	/// <summary>
	/// Counts down in CheckCurrentSpinTimer, and reaching zero starts the stop sequence.
	/// </summary>
	protected float fCurrentSpinTimer = 0f;
	protected float fCurrentThrillTime = 0f;

	/// <summary>
	/// Cleared by SpinLine and set only once the stop tween has finished; after that,
	/// ImmediatelyStopReel has no effect.
	/// </summary>
	protected bool isRollEnd = false;

	protected AudioSource asChasingSnd = null;
	protected float fReelStopDowTime = 0f;

	/// <summary>
	/// Index of the symbol that leads the motion while the others follow it; stays -1 until
	/// InitReelLine runs.
	/// </summary>
	protected int nMoveHeaderIndex = -1;
	/// <summary>
	/// A symbol wraps once its y drops under -fReelSymbolYDis * nSymbolBottmCnt, which is -450 with
	/// the defaults.
	/// </summary>
	[SerializeField]
	protected int nSymbolBottmCnt = 3;
	[SerializeField]
	protected float fReelSymbolYDis = 150f;
	protected float fSpdIncrease = -25f;
	/// <summary>
	/// Speed values scale as fBaseSpeed * value * 0.2, so a value of 5 gives 3500 units per second.
	/// </summary>
	protected float fBaseSpeed = 3500f;

	/// <summary>
	/// Read in Awake to size arrSymbol, so changing it after Awake does not resize the ring.
	/// </summary>
	[SerializeField]
	protected int nReelSymbolCnt = 15;
	/// <summary>
	/// Ring slots that hold the result, added by InsertCurrentSymbol and cleared at each SpinLine;
	/// GetShowSymbol looks up symbols through this list.
	/// </summary>
	protected List<int> liNCurrentSymbolIndex = new List<int>();

	protected ReelControlManager.SpinControlParm SpinControlParam = new ReelControlManager.SpinControlParm();

	[HideInInspector]
	public bool isReelSymbolDark = false;

	/// <summary>
	/// -1 means off; any other value makes SetThrillBox prefer the jackpot chasing sound when that
	/// clip is assigned.
	/// </summary>
	[HideInInspector]
	public int nScatterOn = -1;
	[HideInInspector]
	public int nBonusOn = -1;
	[HideInInspector]
	public int nJackpotOn = -1;
	[HideInInspector]
	public int nNormalOn = 1;

	protected WaitForSeconds wfs0_02 = new WaitForSeconds(0.02f);
	protected WaitForSeconds wfs_0_025 = new WaitForSeconds(0.025f);



	//====================

	Animator _ani_mega = null;
	protected bool isDelayReelUse = false;


	//====================
	GameSoundManager _snd_manager = null;
	AudioSource _as_turn_wheel = null;

	//====================
	int _n_insert_symbol_index = 0;


	protected int nThrillChasingType = 0;
	protected int nThrillBoxType = -1;

	/// <summary>
	/// One-element array holding the result multiplier, allocated on the first set_result_index
	/// call and reused after that.
	/// </summary>
	protected uint[] arrNResultSymbol = null;

	protected bool isSpecialSndOn = false;
	protected bool _is_reel_able_stop = true;

	void Awake()
	{
		MustRegisterReel();
	}

	/// <summary>
	/// Needs a filled ring, because slots are null until InsertSymbol runs.
	/// </summary>
	public void set_able_symbol(bool is_show_)
	{
		for(int i = 0; i < arrSymbol.Length; i++)
		{
			arrSymbol[i].gameObject.SetActive(is_show_);
		}
	}

	protected virtual void SpinTurnInterval()
	{
		for (int nIndex = 0; nIndex < arrSymbol.Length; nIndex++)
			arrSymbol[nIndex].SpinTurnInterval();
	}

	/// <summary>
	/// Easing for the 6-second stop tween, which shapes how the wheel slows onto the result.
	/// </summary>
	[SerializeField]
	private AnimationCurve _ani_curve = null;

	int _n_stop_index = 0;

	protected void MustRegisterReel()
	{
		trsMy = transform;

		sReelControl = FindObjectOfType<ReelControlManager>();
		sSlotManager = FindObjectOfType<SlotManager> ();
		sReelManager = FindObjectOfType<ReelManager> ();
		sSlotObjManager = FindObjectOfType<SlotObjManager> ();
		sSlotFeature = FindObjectOfType<SlotFeature> ();
		sSlotReSpin = FindObjectOfType<SlotReSpin> ();
		sSlotFreeSpin = FindObjectOfType<SlotFreeSpin> ();
		sReelEffect = FindObjectOfType<ReelEffect> ();

		liNStreamData = new List<uint> ();

		// Slots start null so that the first InsertSymbol on each slot computes a ring position
		// instead of copying one.
		arrSymbol = new Symbol[nReelSymbolCnt];
	}

	public void InitReelLine(List<uint> stream_data_l_)
	{
		// Appends, so a second call leaves the first stream in indices 0 to nReelSymbolCnt-1; the
		// stream needs at least nReelSymbolCnt entries.
		for (int i = 0; i < stream_data_l_.Count; ++i)
		{
			liNStreamData.Add(stream_data_l_[i]);
		}

		for (int nIndex = 0; nIndex < nReelSymbolCnt; nIndex++)
		{
			InsertSymbol(nIndex, liNStreamData[nIndex], false, false);
		}

		// Draw order follows ring order, starting with index 0.
		for (int nIndex = 0; nIndex < arrSymbol.Length; nIndex++)
			arrSymbol[nIndex].SetDepthIndex(nIndex);
		// Index 0, the top slot, leads the first spin.
		nMoveHeaderIndex = 0;



	}

	/// <summary>
	/// Replaces the symbol in a slot with a fresh one from the symbol pool. An existing symbol
	/// passes on its position and sibling index before it returns to its pool. An empty slot gets y
	/// = fReelSymbolYDis * (Length - 1 - index) - fReelSymbolYDis * nSymbolBottmCnt, which with the
	/// defaults is 2100 - 450 = 1650 for index 0 and -450 for index 14. Each higher index therefore
	/// sits one spacing lower.
	/// </summary>
	public virtual void InsertSymbol(int _nIndex, uint multiple_, bool _isImgColorDark = false, bool _isRegisterCurrentSymbol = false)
	{
		Vector3 v3 = Vector3.zero;
		if(null == _private_bonus)
		{
			_private_bonus = FindObjectOfType<BojphBonus>();
		}
		int nSiblingIndex = -1;
		if (arrSymbol[_nIndex] != null)
		{
			v3 = arrSymbol[_nIndex].trsMy.localPosition;
			nSiblingIndex = arrSymbol[_nIndex].trsMy.GetSiblingIndex();
			arrSymbol[_nIndex].ReturnSymbolPool();
			arrSymbol[_nIndex] = null;
		}
		else
			v3 = Vector3.up * (fReelSymbolYDis * (arrSymbol.Length - 1 - _nIndex) - fReelSymbolYDis * nSymbolBottmCnt);
		arrSymbol[_nIndex] = sReelManager.GetSymbol(BelraTia.GlobalInstance.Instance.poolManager.Get(string.Format("{0} Pool", 70)), 70u);
		arrSymbol[_nIndex].InsertReel(v3, trsMy);
		arrSymbol[_nIndex].nSymbolIndexToReelLine = _nIndex;


		if (nSiblingIndex != -1)
			arrSymbol[_nIndex].SetDepthIndex(nSiblingIndex);

		// Only the result insertion registers its slot, which lets GetShowSymbol find the result
		// symbol.
		if (_isRegisterCurrentSymbol)
			liNCurrentSymbolIndex.Add(_nIndex);

		// The pooled prefab must carry BojphNumberSymbol, or this call fails.
		arrSymbol[_nIndex].GetComponent<BojphNumberSymbol>().show_multiple_to_wheel(multiple_);
	}

	//========

	public void SetReelTurnParm(float _fSpinDelay, float _fSpinTime, ReelControlManager.SpinControlParm _Param, float _fThrillTime = 0f)
	{
		// Resets timing for one spin. Speed scales as in ChangeCurrentReelSpeed: a value of 5
		// gives fSpinSpeed 1 and 3500 units per second. fCurrentSpinTimer restarts from
		// _fSpinTime, so this must run before each SpinLine.
		SpinControlParam = _Param;
		fSpinDelayTime = _fSpinDelay;
		fSpinTime = _fSpinTime;
		fSpinSpeed = SpinControlParam.fSpinSpeed * 0.2f;
		fSpinCurrentSpeed = fBaseSpeed * fSpinSpeed;
		fCurrentThrillTime = _fThrillTime;
		fCurrentSpinTimer = fSpinTime;
		isDelayReelUse = SpinControlParam.isDelayReelUse;
		fSpinSpeedIndex = SpinControlParam.fSpinSpeed;
		isSpecialSndOn = false;
	}


	/// <summary>
	/// The stop sequence plays a state on ani_mega_ and reads the result array, so set_result_index
	/// must also have run before this call.
	/// </summary>
	public void SpinLine(Animator ani_mega_, bool _isSymbolDark = false)
	{
		isRollEnd = false;
		_ani_mega = ani_mega_;
		liNCurrentSymbolIndex.Clear();
		StartCoroutine(SpinInterval());
	}

	void SetShowSymbol()
	{

	}



	/// <summary>
	/// Waits out the start delay, starts the turn sound, then tweens the header up by
	/// fReelSymbolYDis * 0.1 * fStartUpHeight while the other symbols follow it. After the lift and
	/// the down delay, the header switches to constant-speed motion and the spin timer starts.
	/// </summary>
	IEnumerator SpinInterval()
	{
		yield return new WaitForSeconds(fSpinDelayTime);
		if (null == _snd_manager)
			_snd_manager = FindObjectOfType<GameSoundManager>();
		_as_turn_wheel = SoundPlayer.Instance.play_sound(_snd_manager.SubSound[14]);

		// Started before the tween so the followers track the lift from its first frame.
		SetCheckHeaderDis(true);
		LeanTween.moveLocal(arrSymbol[nMoveHeaderIndex].gameObject, arrSymbol[nMoveHeaderIndex].trsMy.localPosition + Vector3.up * (fReelSymbolYDis * 0.1f) * sReelControl.Normal.fStartUpHeight, SpinControlParam.fStartUpTime).setEase(LeanTweenType.linear);
		yield return new WaitForSeconds(SpinControlParam.fStartUpTime + SpinControlParam.fStartDownDelayTime);
		StartMoveHeaderSpin();
		SetCheckCurrentSpinTimer();
	}



	/// <summary>
	/// Applies stacking and blur after a 0.05 s wait. With nSelectedStackedCnt at 0, every symbol
	/// is stacked. Otherwise only symbols whose id matches one of the first nSelectedStackedCnt
	/// selected ids are stacked. SetOffSymbolSpinTypeParm clears both.
	/// </summary>
	IEnumerator SetOnSymbolSpinTypeParm()
	{
		yield return new WaitForSeconds (0.05f);

		if (SpinControlParam.isTypeStacked)
		{
			if (SpinControlParam.nSelectedStackedCnt == 0)
			{
				for (int nIndex = 0; nIndex < arrSymbol.Length; nIndex++)
					arrSymbol[nIndex].SetStacked(SpinControlParam.nSpinStackedCnt);
			}
			else
			{
				for (int nRIndex = 0; nRIndex < arrSymbol.Length; nRIndex++)
				{
					for (int nDIndex = 0; nDIndex < SpinControlParam.nSelectedStackedCnt; nDIndex++)
					{
						if (SpinControlParam.arrNSelectedStackedSymbold[nDIndex] != arrSymbol[nRIndex].get_symbol_id)
							continue;


						arrSymbol[nRIndex].SetStacked(SpinControlParam.nSpinStackedCnt);
					}
				}
			}
		}

		if (SpinControlParam.isTypeBolw)
		{
			for (int nIndex = 0; nIndex < arrSymbol.Length; nIndex++)
				arrSymbol[nIndex].SetBlur(true);
		}
	}

	protected void SetOffSymbolSpinTypeParm()
	{
		for (int nIndex = 0; nIndex < arrSymbol.Length; nIndex++)
		{
			arrSymbol[nIndex].SetStacked(0, false);
			arrSymbol[nIndex].SetBlur(false);
		}
	}

	/// <summary>
	/// Coroutines are started by name because StopCoroutine with a string stops only coroutines
	/// started with that string. The two follower drivers must never run together, or the followers
	/// would move twice per frame.
	/// </summary>
	void StartMoveHeaderSpin()
	{
		StopCoroutine("CheckHeaderMoveDis");
		StopCoroutine("MoveHeaderSpin");
		StartCoroutine("MoveHeaderSpin");
	}

	/// <summary>
	/// true switches the followers to copy the header's measured motion, which is used while a
	/// tween moves the header; false only stops that copying.
	/// </summary>
	public void SetCheckHeaderDis(bool _isOn)
	{
		if (_isOn)
		{
			StopCoroutine("MoveHeaderSpin");
			StopCoroutine("CheckHeaderMoveDis");
			StartCoroutine("CheckHeaderMoveDis");
		}
		else
			StopCoroutine("CheckHeaderMoveDis");
	}

	void SetCheckCurrentSpinTimer()
	{
		StopCoroutine("CheckCurrentSpinTimer");
		StartCoroutine("CheckCurrentSpinTimer");
	}

	/// <summary>
	/// Moves the header and then the followers by speed * deltaTime, for example about 58 units per
	/// frame at 3500 units per second and 60 fps. The speed is read every frame, so a change
	/// applies on the next frame.
	/// </summary>
	IEnumerator MoveHeaderSpin()
	{
		float moveDis;
		while (true)
		{
			moveDis = fSpinCurrentSpeed * Time.deltaTime;
			arrSymbol[nMoveHeaderIndex].trsMy.localPosition -= Vector3.up * moveDis;
			moveRillObjs(moveDis);
			yield return null;
		}
	}

	/// <summary>
	/// Started by name so it can be restarted cleanly; it breaks out after starting the stop
	/// sequence, so that sequence starts once per spin.
	/// </summary>
	IEnumerator CheckCurrentSpinTimer()
	{
		while (true)
		{
			fCurrentSpinTimer -= Time.deltaTime;
			if (fCurrentSpinTimer <= 0f)
			{
				StartCoroutine("HeaderMoveCheckRollTime");
				break;
			}
			yield return null;
		}
	}



	/// <summary>
	/// Measures how far the header moved since the last frame and moves the other symbols by the
	/// same amount, so any tween on the header carries the ring with it. The baseline is taken when
	/// the coroutine starts. A rising header gives a negative delta, which lifts the others too.
	/// </summary>
	IEnumerator CheckHeaderMoveDis()
	{
		float headerMoveDis;
		float beforeHeaderY = arrSymbol[nMoveHeaderIndex].trsMy.localPosition.y;
		while (true)
		{
			headerMoveDis = beforeHeaderY - arrSymbol[nMoveHeaderIndex].trsMy.localPosition.y;


			moveRillObjs(headerMoveDis);

			beforeHeaderY = arrSymbol[nMoveHeaderIndex].trsMy.localPosition.y;

			yield return null;
		}
	}

	/// <summary>
	/// The header is skipped because its own driver already moved it; wrapping is checked after
	/// every step.
	/// </summary>
	void moveRillObjs(float moveDis)
	{
		for (int nIndex = 0; nIndex < arrSymbol.Length; nIndex++)
		{
			if (nIndex != nMoveHeaderIndex)
				arrSymbol[nIndex].trsMy.localPosition -= Vector3.up * moveDis;
		}
		CheckSymbolBottom();
	}

	/// <summary>
	/// Wraps symbols that passed the bottom limit, starting with the lowest. Each is placed one
	/// spacing above the next index, which after wrapping is the top. The walk then steps to the
	/// previous index, the next lowest, and stops at the first symbol still above the limit.
	/// Example with the defaults: index 14 at -460 moves to index 0's y + 150.
	/// </summary>
	void CheckSymbolBottom()
	{
		int nBottomIndex = FindBottomIndex();
		for (int i = 0; i < arrSymbol.Length; i++)
		{
			if (arrSymbol[nBottomIndex].trsMy.localPosition.y < -fReelSymbolYDis * nSymbolBottmCnt)
			{
				int nNextIndex = nBottomIndex + 1;
				if (nNextIndex >= arrSymbol.Length)
					nNextIndex = 0;
				arrSymbol[nBottomIndex].trsMy.localPosition = Vector3.up * (arrSymbol[nNextIndex].trsMy.localPosition.y + fReelSymbolYDis);
				arrSymbol[nBottomIndex].SetDepthIndex(0);

				// The slot is rebuilt only when its id differs from the stream entry; InsertSymbol
				// keeps the position just set.
				if (arrSymbol[nBottomIndex].get_symbol_id != liNStreamData[nBottomIndex])
					InsertSymbol(nBottomIndex, liNStreamData[nBottomIndex]);
				arrSymbol[nBottomIndex].CheckCommonBottomUp();
			}
			else
				break;
			--nBottomIndex;
			if (nBottomIndex < 0)
				nBottomIndex = arrSymbol.Length - 1;
		}
	}

	/// <summary>
	/// Returns the index with the lowest local y; on a tie the earlier index wins.
	/// </summary>
	protected int FindBottomIndex()
	{
		int nBottomIndex = 0;
		for (int i = 1; i < arrSymbol.Length; i++)
		{
			if (arrSymbol[nBottomIndex].trsMy.localPosition.y > arrSymbol[i].trsMy.localPosition.y)
				nBottomIndex = i;
		}
		return nBottomIndex;
	}


	/// <summary>
	/// Chooses where the result lands. The new header is nStopIndex slots past the current bottom,
	/// wrapped, and the result goes one slot after the header, shifted back by half the result
	/// count. Example: Length 15, insert position 21, bShowOneReelSymbolCnt taken as 3 and bottom
	/// 14 give nStopIndex -9, header wrap(5) = 5 and result slot wrap(5 - 0 + 1) = 6. Only the
	/// first result value is inserted.
	/// </summary>
	protected void InsertCurrentSymbol(uint[] _arrNSymbol, int _nInsertPos)
	{
		int nStopIndex = 0;

		nStopIndex = arrSymbol.Length - (sReelManager.bShowOneReelSymbolCnt + _nInsertPos);
		nMoveHeaderIndex = MakeArrIndex(arrSymbol.Length, FindBottomIndex() + nStopIndex);
		int nMoveIndex = MakeArrIndex(arrSymbol.Length, nMoveHeaderIndex - (_arrNSymbol.Length / 2) + 1);


		_n_insert_symbol_index = nMoveIndex;
		InsertSymbol(nMoveIndex, _arrNSymbol[0], false, true);
	}

	/// <summary>
	/// Wraps p_index into the range 0 to p_amount-1 by repeated adding or subtracting: (15, -9)
	/// gives 6 and (15, 20) gives 5. Both loops share one counter that ends wrapping after 51
	/// steps. A p_amount of 0 or less returns 0.
	/// </summary>
	protected int MakeArrIndex(int p_amount, int p_index)
	{
		if(p_amount <= 0)
		{
			return 0;
		}

		int nResult = p_index;
		int nLoopCount = 0;

		while(nResult >= p_amount)
		{
			++nLoopCount;
			nResult -= p_amount;
			if(nLoopCount > 50)
			{
				break;
			}
		}

		while(nResult < 0)
		{
			++nLoopCount;
			nResult += p_amount;
			if(nLoopCount > 50)
			{
				break;
			}
		}

		return nResult;
	}


	public int get_thrill_chasing_type
	{
		get
		{
			return nThrillChasingType;
		}
	}


	/// <summary>
	/// Box types 0 and 1 pick their own entry in arrChasingParam, and any other value uses the
	/// shared SpecialChasing set. Chasing type 0 holds a fixed speed, while types 1 and 2 run timed
	/// speed profiles.
	/// </summary>
	public void SetThrillBoxType(int _nType, int _nChasingType = 0)
	{
		nThrillBoxType = _nType;
		nThrillChasingType = _nChasingType;
	}

	/// <summary>
	/// Runs only while thrill time is left. It turns the chasing box on, applies the starting
	/// speed, then counts fCurrentThrillTime down by chasing type. Any other type, such as the -1
	/// from InitSpecialStopAnimation, ends right after the box turns on.
	/// </summary>
	protected virtual IEnumerator MoveThrill()
	{
		if (fCurrentThrillTime > 0f)
		{
			SetThrillBox(true);
			ChangeChaingParam();
			if (nThrillChasingType == 0)
			{
				while (fCurrentThrillTime > 0f)
				{
					fCurrentThrillTime -= Time.deltaTime;
					yield return null;
				}
			}
			else if (nThrillChasingType == 1)
			{
				yield return ThrillChasingType1();
			}
			else if (nThrillChasingType == 2)
			{
				yield return ThrillChasingType2();
			}
		}
	}

	/// <summary>
	/// Holds the start speed and counts down until fType1DownTime is left. On the first frame at or
	/// below fType1UseTime, it turns the box off, starts the slow-chasing effect and its sound, and
	/// drops to fType1Minimum.
	/// </summary>
	protected IEnumerator ThrillChasingType1()
	{
		float fUseTime = 0f;
		float fMaximumSpeed = 0f;
		float fMinimumSpeed = 0f;
		float fDownTime = 0f;
		bool isChangeSpeed = false;
		if (nThrillBoxType == 0 || nThrillBoxType == 1)
		{
			fMaximumSpeed = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType1StartSpeed;
			fUseTime = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType1UseTime;
			fMinimumSpeed = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType1Minimum;
			fDownTime = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType1DownTime;
		}
		else
		{
			fMaximumSpeed = sReelControl.SpecialChasing.fType1StartSpeed;
			fUseTime = sReelControl.SpecialChasing.fType1UseTime;
			fMinimumSpeed = sReelControl.SpecialChasing.fType1Minimum;
			fDownTime = sReelControl.SpecialChasing.fType1DownTime;
		}

		ChangeCurrentReelSpeed(fMaximumSpeed);
		while (fCurrentThrillTime - fDownTime > 0f)
		{
			fCurrentThrillTime -= Time.deltaTime;
			yield return null;
			if (fCurrentThrillTime <= fUseTime)
			{
				if (!isChangeSpeed)
				{
					isChangeSpeed = true;
					SetThrillBox(false);
					sReelEffect.SetSlowChasing(nReelIndex, true);
					SoundPlayer.Instance.play_sound(sSlotManager.sSoundMnager.sndChasingSlow, 0f, fCurrentThrillTime);
					ChangeCurrentReelSpeed(fMinimumSpeed);
				}
			}
		}
	}

	/// <summary>
	/// Starts at fType2StartSpeed. Between UseTime and EndTime, the speed drops linearly by
	/// StartSpeed - Minimum over UseTime - EndTime. Below EndTime it holds the last ramp speed and
	/// switches to slow chasing. Once FastStartTime is reached, the box returns at full start speed
	/// until the time runs out.
	/// </summary>
	protected IEnumerator ThrillChasingType2()
	{
		float fMinusSpeed = 0f;
		float fMinusTime = 0f;
		float fUseTime = 0f;
		float fEndTime = 0f;
		float fMoveThrillTime = 0f;
		float fChangeSpeed = 0f;
		float fFastStartTime = 0f;
		float fMaximumSpeed = 0f;
		if (nThrillBoxType == 0 || nThrillBoxType == 1)
		{
			fMaximumSpeed = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2StartSpeed;
			fMinusSpeed = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2StartSpeed - sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2Minimum;
			fMinusTime = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2UseTime - sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2EndTime;
			fUseTime = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2UseTime;
			fEndTime = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2EndTime;
			fFastStartTime = sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType2FastStartTime;
		}
		else
		{
			fMaximumSpeed = sReelControl.SpecialChasing.fType2StartSpeed;
			fMinusSpeed = sReelControl.SpecialChasing.fType2StartSpeed - sReelControl.SpecialChasing.fType2Minimum;
			fMinusTime = sReelControl.SpecialChasing.fType2UseTime - sReelControl.SpecialChasing.fType2EndTime;
			fUseTime = sReelControl.SpecialChasing.fType2UseTime;
			fEndTime = sReelControl.SpecialChasing.fType2EndTime;
			fFastStartTime = sReelControl.SpecialChasing.fType2FastStartTime;
		}

		bool isSlowOn = false;
		ChangeCurrentReelSpeed(fMaximumSpeed);
		AudioSource asSlowChasing = null;
		while (fCurrentThrillTime > fFastStartTime)
		{
			fCurrentThrillTime -= Time.deltaTime;
			yield return null;
			if (fCurrentThrillTime <= fUseTime)
			{
				if (fCurrentThrillTime <= fUseTime && fCurrentThrillTime >= fEndTime)
				{
					fMoveThrillTime += Time.deltaTime;
					// fSpinSpeedIndex still holds the start speed here. Example: start 10, minimum
					// 4, use 3, end 1 give a drop of 6 over 2 s, so after 1 s the value is 7 and
					// the speed is 7 * 0.2 * 3500 = 4900.
					fChangeSpeed = fSpinSpeedIndex - ((fMoveThrillTime / fMinusTime) * fMinusSpeed);
					fSpinCurrentSpeed = fChangeSpeed * 0.2f * fBaseSpeed;
				}
				else if (!isSlowOn)
				{
					isSlowOn = true;
					fSpinCurrentSpeed = fChangeSpeed * 0.2f * fBaseSpeed;
					SetThrillBox(false);
					sReelEffect.SetSlowChasing(nReelIndex, true);
					asSlowChasing = SoundPlayer.Instance.play_sound(sSlotManager.sSoundMnager.sndChasingSlow);
				}
			}
		}
		fMoveThrillTime = 0;
		if(asSlowChasing != null)
			asSlowChasing.Stop();
		SetThrillBox(true);

		sReelEffect.SetSlowChasing(nReelIndex, false);
		ChangeCurrentReelSpeed(fMaximumSpeed);
		while (fCurrentThrillTime > 0f)
		{
			fCurrentThrillTime -= Time.deltaTime;
			yield return null;
		}
	}


	public int GetThrillBoxType
	{
		get
		{
			return nThrillBoxType;
		}
	}

	/// <summary>
	/// The sound and the box effect depend on the spin mode, and turning off stops and releases the
	/// chasing sound. Modes not listed here do nothing.
	/// </summary>
	protected virtual void SetThrillBox(bool _isOn)
	{
		if (sSlotManager.eSpin == eSpinType.NORMAL || sSlotManager.eSpin == eSpinType.FEATURE_SPECIAL_REEL)
		{
			if (_isOn)
			{
				if (nJackpotOn == -1 || sSlotManager.sSoundMnager.sndChasingJackpot.Audio == null)
					asChasingSnd = SoundPlayer.Instance.play_sound(sSlotManager.sSoundMnager.sndChasing);
				else
					asChasingSnd = SoundPlayer.Instance.play_sound(sSlotManager.sSoundMnager.sndChasingJackpot);
			}
			else
			{
				if (asChasingSnd != null)
				{
					asChasingSnd.Stop();
					asChasingSnd = null;
				}
			}

			sReelManager._reel_effect.ShowNormalChasing(nReelIndex, _isOn);
		}
		else if (sSlotManager.eSpin == eSpinType.RE_SPIN)
		{
			if (_isOn)
			{
				asChasingSnd = SoundPlayer.Instance.play_sound(sSlotManager.sSoundMnager.sndChasingSelf);
			}
			else
			{
				if (asChasingSnd != null)
				{
					asChasingSnd.Stop();
					asChasingSnd = null;
				}
			}

			sReelManager._reel_effect.ShowReSpinChasing(nReelIndex, _isOn);
		}
		else if (sSlotManager.eSpin == eSpinType.FREE_SPIN)
		{
			if (_isOn)
			{
				asChasingSnd = SoundPlayer.Instance.play_sound(sSlotManager.sSoundMnager.sndChasingSelf);
			}
			else
			{
				if (asChasingSnd != null)
				{
					asChasingSnd.Stop();
					asChasingSnd = null;
				}
			}
			sReelManager._reel_effect.ShowFreeSpinChasing(nReelIndex, _isOn);
		}

	}

	/// <summary>
	/// Zeroing both timers makes CheckCurrentSpinTimer start the stop sequence on its next frame.
	/// Returns false once the wheel has already come to rest.
	/// </summary>
	public bool ImmediatelyStopReel()
	{
		if (isRollEnd)
			return false;
		fCurrentThrillTime = 0f;
		fCurrentSpinTimer = 0f;
		return true;
	}

	public uint[] GetResultSymbolMultiple()
	{
		return arrNResultSymbol;
	}

	/// <summary>
	/// Keeps the caller's list itself, so later edits to that list change what wrapping slots read.
	/// </summary>
	public void SetRenewalReel(List<uint> _liNStreamData)
	{
		liNStreamData.Clear();
		liNStreamData = _liNStreamData;
	}

	protected virtual void SetInitOut()
	{

	}

	/// <summary>
	/// Takes child i as slot i, then InsertSymbol replaces it while keeping its position and
	/// sibling index. This needs at least Length children and stream entries.
	/// </summary>
	public void SetInitRenewalReel()
	{
		for (int nIndex = 0; nIndex < arrSymbol.Length; nIndex++)
		{
			arrSymbol[nIndex] = sReelManager.GetSymbol(trsMy.GetChild(nIndex).gameObject, 0);
			InsertSymbol(nIndex, liNStreamData[nIndex]);
		}
	}

	/// <summary>
	/// _nSymbolIndex indexes the registered result slots; when none are registered, slot 0 is
	/// returned.
	/// </summary>
	public Symbol GetShowSymbol(int _nSymbolIndex)
	{
		if (liNCurrentSymbolIndex.Count > 0)
			return arrSymbol[liNCurrentSymbolIndex[_nSymbolIndex]];
		return arrSymbol[0];
	}

	/// <summary>
	/// Returns y = (_nIndex - 1) * fReelSymbolYDis, so index 0 gives -150 and index 2 gives 150
	/// with the defaults.
	/// </summary>
	public Vector3 GetUnderPos(int _nIndex)
	{
		return Vector3.up * (_nIndex * fReelSymbolYDis - fReelSymbolYDis);
	}

	/// <summary>
	/// By default only the registered result symbols change; _isAllSymbolOff covers every slot.
	/// </summary>
	public void SetAllSymbolDisable(bool _isOn, bool _isAllSymbolOff = false)
	{
		if (!_isAllSymbolOff)
		{
			for (int nIndex = 0; nIndex < liNCurrentSymbolIndex.Count; nIndex++)
			{
				GetShowSymbol(nIndex).set_show_disable_img(_isOn);
			}
		}
		else
		{
			for (int nIndex = 0; nIndex < arrSymbol.Length; nIndex++)
				arrSymbol[nIndex].set_show_disable_img(_isOn);
		}
	}

	public void SetChangeReelParamToDelay()
	{
		ChangeCurrentReelSpeed(SpinControlParam.nDelayReelSpeed);
		isDelayReelUse = false;
	}

	/// <summary>
	/// For example, 5 gives 3500 * (5 * 0.2) = 3500 units per second, and the raw value is kept for
	/// the type-2 ramp.
	/// </summary>
	public void ChangeCurrentReelSpeed(float _fSpeed)
	{
		fSpinCurrentSpeed = fBaseSpeed * (_fSpeed * 0.2f);
		fSpinSpeedIndex = _fSpeed;
	}

	/// <summary>
	/// Sets the thrill starting speed. Boxes 0 and 1 use the box spin speed for type 0 and the
	/// type-1 start speed for type 1. The shared set changes speed only for type 1. Type 2 sets its
	/// own speed later. Always returns 0.
	/// </summary>
	protected float ChangeChaingParam()
	{
		if (nThrillBoxType == 0 || nThrillBoxType == 1)
		{
			if (nThrillChasingType == 0)
				ChangeCurrentReelSpeed(sReelControl.arrChasingParam[nThrillBoxType].nSpinSpeed);
			else if (nThrillChasingType == 1)
				ChangeCurrentReelSpeed(sReelControl.arrChasingParam[nThrillBoxType].sSpecialChasing.fType1StartSpeed);
		}
		else
		{
			if (nThrillChasingType == 1)
				ChangeCurrentReelSpeed(sReelControl.SpecialChasing.fType1StartSpeed);
		}
		return 0f;
	}



	/// <summary>
	/// Latches isSpecialSndOn on the first call; SetReelTurnParm clears it for the next spin.
	/// </summary>
	public void PlaySoundShowSpecialSymbol()
	{
		if (isSpecialSndOn)
			return;
		isSpecialSndOn = true;
	}

	/// <summary>
	/// Resets the special-symbol flags and both thrill types, so a later MoveThrill only turns the
	/// box on.
	/// </summary>
	public void InitSpecialStopAnimation()
	{
		nScatterOn = -1;
		nBonusOn = -1;
		nJackpotOn = -1;
		nNormalOn = 1;
		nThrillBoxType = -1;
		nThrillChasingType = -1;
	}

	/// <summary>
	/// Stops the chasing sound but keeps the reference, unlike SetThrillBox(false).
	/// </summary>
	protected void StopChasingBgm()
	{
		if (asChasingSnd == null)
			return;
		asChasingSnd.Stop();
	}


	public void SetReelCurrentTImer(float _fTime)
	{
		fCurrentSpinTimer = _fTime;
	}

	public void set_reel_able_stop(bool is_reel_able_stop_)
	{
		_is_reel_able_stop = is_reel_able_stop_;
	}

	/// <summary>
	/// Stop sequence. It places the result, switches the followers to track the header, and tweens
	/// the header to y = fReelSymbolYDis over 6 s. The end animation plays at 4.5 s, and at 6 s the
	/// spin is marked ended and the sounds change. The win effect shows for 3 s, then the end
	/// callback runs.
	/// </summary>
	protected IEnumerator HeaderMoveCheckRollTime()
	{
		float fReelStopDwonTime = 0;
		fCurrentThrillTime = 0f;
		// 21 is the insert position that InsertCurrentSymbol uses to choose the header and result
		// slots.
		InsertCurrentSymbol(GetResultSymbolMultiple(), 21);

		SetCheckHeaderDis(true);

		fReelStopDwonTime = 6;
		LeanTween.moveLocal(arrSymbol[nMoveHeaderIndex].gameObject, Vector3.up * (fReelSymbolYDis), fReelStopDwonTime).setEase(_ani_curve);

		// 4.5 s plus 1.5 s matches the 6 s tween, so isRollEnd is set just as the header comes to
		// rest.
		yield return new WaitForSeconds(4.5f);
		_ani_mega.Play("MegaBonusSpinStartSpinEnd");

		yield return new WaitForSeconds(1.5f);
		isRollEnd = true;

		if(null != _as_turn_wheel)
		{
			_as_turn_wheel.Stop();
		}
		SoundPlayer.Instance.play_sound(_snd_manager.SubSound[15]);
		yield return new WaitForSeconds(0.3f);


		// Index 0 of the list is the slot registered by InsertCurrentSymbol in this spin.
		arrSymbol[liNCurrentSymbolIndex[0]].set_win_eff(true);

		

		SoundPlayer.Instance.play_sound(_snd_manager.SubSound[16]);

		yield return new WaitForSeconds(3f);



		arrSymbol[liNCurrentSymbolIndex[0]].set_win_eff(false);

		// The callback comes from set_result_index and is called without a null check.
		_ac_end_event();
	}

	System.Action _ac_end_event = null;
	BojphBonus _private_bonus;

	/// <summary>
	/// Must run before the spin ends: it supplies both the multiplier placed on the wheel and the
	/// callback run after the win effect.
	/// </summary>
	public void set_result_index(uint multiple_, System.Action ac_end_event_)
	{
		_ac_end_event = ac_end_event_;
		if(null == arrNResultSymbol)
		{
			arrNResultSymbol = new uint[1];
		}

		arrNResultSymbol[0] = multiple_;
	}
}
