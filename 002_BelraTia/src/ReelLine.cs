/*
 * Scrolls one reel as a ring of pooled symbols that stand one spacing apart and are refilled from
 * the reel's strip as they pass the bottom. Only the symbol at nMoveHeaderIndex is moved directly,
 * by a tween or at constant speed, and every other slot follows by the same per-frame distance. A
 * spin needs SetReelTurnParm before SpinLine. SpinInterval then lifts the ring, spins it, waits
 * for the slot manager's result and the spin timer, and hands over through
 * StartRollIntervalStopRoll to HeaderMoveCheckRollTime, which lands arrNResultSymbol with the
 * header at y 0. Slots listed in _current_symbol_index_l hold shown symbols and are never refilled
 * while they wrap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using core.foundation;
using BelraTia;

/// <summary>
/// One vertical reel: a ring of pooled symbols that scrolls down, refilled from the reel's strip.
/// After its spin time the subclass's HeaderMoveCheckRollTime lands the result symbols.
/// </summary>
public abstract class ReelLine : MonoBehaviour
{
	/// <summary>
	/// The ring, allocated by MustRegisterReel, which must run before anything fills it. A smaller
	/// slot index starts higher: slot 0 is at the top and the last slot at the bottom.
	/// </summary>
	protected Symbol[] _symbol_arr;
	[HideInInspector] public Transform trsMy;
	protected int _reel_index;
	protected SlotManager _slot_manager;
	protected ReelManager sReelManager;
	protected SlotFreeSpin sSlotFreeSpin;
	protected ReelControlManager.SpinControlParm SpinControlParam;

	[SerializeField] protected int nReelSymbolCnt = 10;
	[SerializeField] protected float fReelSymbolYDis = 150f;
	/// <summary>
	/// A symbol whose y falls below -(fReelSymbolYDis × this) wraps to the top; with the defaults
	/// that limit is -450.
	/// </summary>
	[SerializeField] protected float nSymbolBottmCnt = 3;

	protected float fCurrentThrillTime;
	protected float fSpinSpeedIndex;
	/// <summary>
	/// The slot driven directly; the other slots move by its per-frame distance.
	/// </summary>
	protected int nMoveHeaderIndex;
	[HideInInspector] public int nScatterOn = -1;
	[HideInInspector] public int nBonusOn = -1;
	/// <summary>
	/// -1 leaves the jackpot mark off, which makes SetThrillBox pick the ordinary chasing sound.
	/// </summary>
	[HideInInspector] public int nJackpotOn = -1;
	protected int _normal_on = 1;
	protected bool _is_reel_able_stop = true;
	protected bool isRollEnd;
	[HideInInspector] public bool isReelSymbolDark;
	/// <summary>
	/// Result ids per visible row, top row first, sized to the reel manager's visible row count.
	/// </summary>
	[HideInInspector] public uint[] arrNResultSymbol;
	/// <summary>
	/// Ring slots holding the landed or first board, top row first. get_show_symbol reads rows from
	/// here, and move_reel_objs never refills these slots.
	/// </summary>
	protected List<int> _current_symbol_index_l = new List<int>();

	protected internal List<uint> _stream_l = new List<uint>();
	/// <summary>
	/// Becomes units per second through the × 0.2 factor, so a fSpinSpeed of 5 gives exactly this
	/// speed.
	/// </summary>
	const float BASE_SPEED = 3500f;
	float fSpinDelayTime;
	float fSpinCurrentSpeed;
	float fCurrentSpinTimer;
	AudioSource _as_chasing;

	protected void MustRegisterReel()
	{
		trsMy = transform;
		_slot_manager = FindObjectOfType<SlotManager>();
		sReelManager = FindObjectOfType<ReelManager>();
		sSlotFreeSpin = FindObjectOfType<SlotFreeSpin>();
		_symbol_arr = new Symbol[nReelSymbolCnt];
		arrNResultSymbol = new uint[sReelManager.bShowOneReelSymbolCnt];
	}

	internal void set_reel_index(int _nIndex) { _reel_index = _nIndex; }

	internal void set_stream(List<uint> _liStream)
	{
		_stream_l = _liStream;
	}

	/// <summary>
	/// Fills the ring from the strip and shows the first board in the visible rows.
	/// </summary>
	internal void init_reel(uint[] _arrStrip, uint[] _arrFirst)
	{
		// Copied into a new list, so later changes to the caller's array don't reach the reel.
		_stream_l = new List<uint>(_arrStrip);
		// Slot i takes strip entry i mod the strip length and starts at its height from
		// insert_symbol.
		for (int i = 0; i < _symbol_arr.Length; i++)
			insert_symbol(i, stream_id(i));
		_current_symbol_index_l.Clear();
		// With 10 slots and 3 bottom rows, first is 5, so the board goes to slots 5, 6 and 7 at y
		// 150, 0 and -150, replacing the strip symbols in place.
		int first = _symbol_arr.Length - 2 - (int)nSymbolBottmCnt;
		for (int i = 0; i < _arrFirst.Length; i++)
		{
			arrNResultSymbol[i] = _arrFirst[i];
			// _arrFirst must be no longer than arrNResultSymbol.
			insert_symbol(MakeArrIndex(_symbol_arr.Length, first + i), _arrFirst[i], false, true);
		}
		// The middle board row becomes the header (slot 6 in the same example), and it is already
		// at y 0.
		nMoveHeaderIndex = MakeArrIndex(_symbol_arr.Length, first + 1);
	}

	/// <summary>
	/// Gives the fixed strip id of a ring slot; an empty stream throws on the modulo.
	/// </summary>
	uint stream_id(int _nIndex) { return _stream_l[_nIndex % _stream_l.Count]; }

	public uint[] get_result_symbol_id() { return arrNResultSymbol; }

	public Symbol get_show_symbol(int _nRow)
	{
		// A row not yet registered falls back to slot 0.
		if (_current_symbol_index_l.Count > _nRow) return _symbol_arr[_current_symbol_index_l[_nRow]];
		return _symbol_arr[0];
	}

	/// <summary>
	/// Puts a pooled symbol in a ring slot: in the old one's place and depth, or, for an empty slot,
	/// at its starting height.
	/// </summary>
	public virtual void insert_symbol(int _nIndex, uint _nID, bool _isImgColorDark = false, bool _isRegisterCurrentSymbol = false)
	{
		Vector3 pos;
		int depth = -1;
		// An occupied slot hands its position and sibling depth to the new symbol, so swapping an
		// id mid-spin neither moves it nor changes its draw order.
		if (_symbol_arr[_nIndex] != null)
		{
			pos = _symbol_arr[_nIndex].trsMy.localPosition;
			depth = _symbol_arr[_nIndex].trsMy.GetSiblingIndex();
			_symbol_arr[_nIndex].ReturnSymbolPool();
			_symbol_arr[_nIndex] = null;
		}
		else
		{
			// Starting height of an empty slot is spacing × (Length-1-i) minus the bottom band.
			// With 10 slots, slot 0 starts at 900 and slot 9 at -450.
			pos = Vector3.up * (fReelSymbolYDis * (_symbol_arr.Length - 1 - _nIndex) - fReelSymbolYDis * nSymbolBottmCnt);
		}
		// Each id has its own pool, named "{id} Pool".
		Symbol s = sReelManager.GetSymbol(CSingleton<GlobalInstance>.Instance.poolManager.Get(string.Format("{0} Pool", _nID)), _nID);
		s.InsertReel(pos, trsMy);
		s.nSymbolIndexToReelLine = _nIndex;
		if (depth != -1) s.SetDepthIndex(depth);
		_symbol_arr[_nIndex] = s;
		if (_isRegisterCurrentSymbol) _current_symbol_index_l.Add(_nIndex);
		// The reel-wide dark flag darkens every inserted symbol, so refills during a dark spin
		// match the rest of the reel.
		if (_isImgColorDark || isReelSymbolDark) s.SetSymbolColor(true, 0);
	}

	public void SetReelTurnParm(float _fSpinDelay, float _fSpinTime, ReelControlManager.SpinControlParm _Param, float _fThrillTime = 0f)
	{
		SpinControlParam = _Param;
		fSpinDelayTime = _fSpinDelay;
		// SpinInterval counts this down once the result is in; immediately_stop zeroes it.
		fCurrentSpinTimer = _fSpinTime;
		fCurrentThrillTime = _fThrillTime;
		fSpinSpeedIndex = _Param.fSpinSpeed;
		// For example, a fSpinSpeed of 5 gives 3500 × 5 × 0.2 = 3500 units per second.
		fSpinCurrentSpeed = BASE_SPEED * _Param.fSpinSpeed * 0.2f;
	}

	public void SpinLine(bool _isSymbolDark = false)
	{
		isRollEnd = false;
		isReelSymbolDark = _isSymbolDark;
		// Clearing the registered rows lets the last board be refilled from the strip as it
		// scrolls out.
		_current_symbol_index_l.Clear();
		StartCoroutine(SpinInterval());
	}

	IEnumerator SpinInterval()
	{
		// A per-reel delay, so reels can start one after another.
		yield return new WaitForSeconds(fSpinDelayTime);
		// While the lift tween runs, CheckHeaderMoveDis carries the header's movement to the rest
		// of the ring.
		SetCheckHeaderDis(true);
		// The lift is spacing × 0.1 × fStartUpHeight before the fall, e.g. 30 units at a height of
		// 2.
		LeanTween.moveLocal(_symbol_arr[nMoveHeaderIndex].gameObject, _symbol_arr[nMoveHeaderIndex].trsMy.localPosition + Vector3.up * (fReelSymbolYDis * 0.1f * SpinControlParam.fStartUpHeight), SpinControlParam.fStartUpTime);
		yield return new WaitForSeconds(SpinControlParam.fStartUpTime + SpinControlParam.fStartDownDelayTime);
		// Both coroutines are started by name, so stopping them by name ends them before the
		// constant-speed spin takes over.
		StopCoroutine("CheckHeaderMoveDis");
		StopCoroutine("MoveHeaderSpin");
		StartCoroutine("MoveHeaderSpin");
		// The timer runs once the result is in and the feature show lets the reels stop.
		while (!_slot_manager.get_end_result_check || _slot_manager.isFeatureAnimationDelay)
			yield return null;
		// Once immediately_stop zeroes the timer, this loop ends on the next frame.
		while (fCurrentSpinTimer > 0f)
		{
			fCurrentSpinTimer -= Time.deltaTime;
			yield return null;
		}
		// Subclasses may hold the stop back; the default runs the landing at once.
		StartRollIntervalStopRoll(() => StartCoroutine(HeaderMoveCheckRollTime()));
	}

	IEnumerator MoveHeaderSpin()
	{
		// Never ends by itself; SetCheckHeaderDis stops it.
		while (true)
		{
			// The distance is speed × frame time, so the spin speed doesn't depend on the frame
			// rate.
			float dis = fSpinCurrentSpeed * Time.deltaTime;
			_symbol_arr[nMoveHeaderIndex].trsMy.localPosition -= Vector3.up * dis;
			move_reel_objs(dis);
			yield return null;
		}
	}

	IEnumerator CheckHeaderMoveDis()
	{
		float before = _symbol_arr[nMoveHeaderIndex].trsMy.localPosition.y;
		while (true)
		{
			float y = _symbol_arr[nMoveHeaderIndex].trsMy.localPosition.y;
			// Passes the header's drop since the last frame on to the others. A rise, such as the
			// start-up lift, gives a negative distance and moves them up too.
			move_reel_objs(before - y);
			before = y;
			yield return null;
		}
	}

	void move_reel_objs(float _fDis)
	{
		// The header is skipped because its caller has already moved it.
		for (int i = 0; i < _symbol_arr.Length; i++)
			if (i != nMoveHeaderIndex) _symbol_arr[i].trsMy.localPosition -= Vector3.up * _fDis;
		// Starting from the lowest symbol, each one below the band wraps. The loop stops at the
		// first symbol still inside the band and never wraps more than the whole ring in one
		// frame.
		int down = FindBottomIndex();
		for (int n = 0; n < _symbol_arr.Length; n++)
		{
			if (_symbol_arr[down].trsMy.localPosition.y >= -(fReelSymbolYDis * nSymbolBottmCnt)) break;
			// A symbol leaving the bottom goes one spacing above the top one, back to the strip's id.
			int up = down + 1 >= _symbol_arr.Length ? 0 : down + 1;
			// down+1, wrapping to 0, is the slot that wrapped just before, so it is now the
			// topmost. For example, slot 9 at -460 goes one spacing above slot 0.
			_symbol_arr[down].trsMy.localPosition = Vector3.up * (_symbol_arr[up].trsMy.localPosition.y + fReelSymbolYDis);
			// Becomes the first sibling, so a wrapped symbol is drawn beneath the others.
			_symbol_arr[down].SetDepthIndex(0);
			// Only a changed id is swapped, and registered rows keep their result symbols.
			if (_symbol_arr[down].get_symbol_id != stream_id(down) && !_current_symbol_index_l.Contains(down))
				insert_symbol(down, stream_id(down));
			_symbol_arr[down].CheckCommonBottomUp();
			// down-1, wrapping to the last slot, is now the lowest symbol.
			down = down - 1 < 0 ? _symbol_arr.Length - 1 : down - 1;
		}
	}

	int FindBottomIndex()
	{
		int down = 0;
		for (int i = 1; i < _symbol_arr.Length; i++)
			if (_symbol_arr[down].trsMy.localPosition.y > _symbol_arr[i].trsMy.localPosition.y) down = i;
		return down;
	}

	protected int MakeArrIndex(int _nAmount, int _nIndex)
	{
		// A modulo that is never negative, e.g. (10, -1) gives 9 and (10, 12) gives 2.
		return ((_nIndex % _nAmount) + _nAmount) % _nAmount;
	}

	public void SetCheckHeaderDis(bool _isOn)
	{
		// Stops both movers so that at most one drives the ring; with _isOn false the ring stays
		// still.
		StopCoroutine("MoveHeaderSpin");
		StopCoroutine("CheckHeaderMoveDis");
		if (_isOn) StartCoroutine("CheckHeaderMoveDis");
	}

	/// <summary>
	/// Lands the ids in the rows: the row above the header, the header and the row below, six slots
	/// above the bottom of the ring.
	/// </summary>
	public void InsertCurrentSymbol(uint[] _arrNSymbol, int _nInsertPos = 3)
	{
		// The header lands bShowOneReelSymbolCnt + _nInsertPos slots above the current bottom.
		// With 10 slots, 3 rows and an insert position of 3, top is 4, so a lowest slot 9 gives
		// header slot 3 and first = 3 - 3/2 = 2. The ids then go to slots 2, 3 and 4, top row
		// first.
		int top = _symbol_arr.Length - (sReelManager.bShowOneReelSymbolCnt + _nInsertPos);
		nMoveHeaderIndex = MakeArrIndex(_symbol_arr.Length, FindBottomIndex() + top);
		int first = nMoveHeaderIndex - _arrNSymbol.Length / 2;
		_current_symbol_index_l.Clear();
		for (int i = 0; i < _arrNSymbol.Length; i++)
			insert_symbol(MakeArrIndex(_symbol_arr.Length, first + i), _arrNSymbol[i], false, true);
		// A hook for subclasses that place extra symbols per reel; it does nothing here.
		InsertSymbolIrregular(_arrNSymbol);
	}

	protected virtual void InsertSymbolIrregular(uint[] _arrNSymbol) { }

	protected virtual IEnumerator HeaderMoveCheckRollTime()
	{
		// The result goes in before the tween, because insert_symbol may replace the header's
		// object and the tween must target the new one.
		InsertCurrentSymbol(get_result_symbol_id(), 3);
		// Stops the constant-speed spin; the others now follow the tween.
		SetCheckHeaderDis(true);
		// The header falls to y 0 over fDownTime, which puts the middle row at the reel's origin
		// and the other rows one spacing above and below it.
		LeanTween.moveLocal(_symbol_arr[nMoveHeaderIndex].gameObject, Vector3.zero, SpinControlParam.fDownTime);
		yield return new WaitForSeconds(SpinControlParam.fDownTime);
		PlayReelStopSound();
		// From here on, immediately_stop does nothing.
		isRollEnd = true;
		ShowSymbolStopEffect();
		sReelManager.EndReelLine(0);
	}

	protected virtual void StartRollIntervalStopRoll(Action _acEvent) { _acEvent(); }
	protected virtual void PlayReelStopSound() { }
	protected virtual void ShowSymbolStopEffect() { }

	/// <summary>
	/// The thrill box and chasing sound of a reel kept spinning for a possible win.
	/// </summary>
	public void SetThrillBox(bool _isOn)
	{
		GameSoundManager snd = _slot_manager.sSoundMnager;
		// Stops any chasing sound this reel started, so turning the box on twice, or off, never
		// leaves one playing.
		if (_as_chasing != null) { _as_chasing.Stop(); _as_chasing = null; }
		// In re-spins and free spins, the mode's own chasing sound and effect are used and the
		// normal ones are skipped.
		if (_slot_manager.eSpin == eSpinType.RE_SPIN || _slot_manager.eSpin == eSpinType.FREE_SPIN)
		{
			if (_isOn) _as_chasing = SoundPlayer.Instance.play_sound(snd.sndChasingSelf, 0f, 0f, false);
			if (_slot_manager.eSpin == eSpinType.RE_SPIN) sReelManager._reel_effect.ShowReSpinChasing(_reel_index, _isOn);
			else sReelManager._reel_effect.ShowFreeSpinChasing(_reel_index, _isOn);
			return;
		}
		// The jackpot chasing sound plays only when nJackpotOn is set and its clip exists;
		// otherwise the normal sound plays.
		if (_isOn) _as_chasing = SoundPlayer.Instance.play_sound(nJackpotOn == -1 || snd.sndChasingJackpot.Audio == null ? snd.sndChasing : snd.sndChasingJackpot, 0f, 0f, false);
		sReelManager._reel_effect.ShowNormalChasing(_reel_index, _isOn);
		sReelManager._reel_effect.ShowSpecialChasing(_reel_index, _isOn);
	}

	/// <summary>
	/// Switches to the chasing speed; the stop keeps its own down time (0).
	/// </summary>
	public float ChangeChaingParam()
	{
		ReelControlManager rc = sReelManager._reel_control_manager;
		// Without chasing params the speed stays as it was.
		if (rc.arrChasingParam != null && rc.arrChasingParam.Length > 0)
		{
			fSpinSpeedIndex = rc.arrChasingParam[0].nSpinSpeed;
			// Uses the same formula as SetReelTurnParm.
			fSpinCurrentSpeed = BASE_SPEED * fSpinSpeedIndex * 0.2f;
		}
		return 0f;
	}

	public void SetOffSymbolSpinTypeParm()
	{
		// Needs every ring slot to be filled.
		for (int i = 0; i < _symbol_arr.Length; i++)
		{
			_symbol_arr[i].SetStacked(0, false);
			_symbol_arr[i].SetBlur(false);
		}
	}

	/// <summary>
	/// A stop tap: the spin timer and the thrill end now.
	/// </summary>
	internal void immediately_stop()
	{
		// A landed reel ignores the tap.
		if (isRollEnd) return;
		_is_reel_able_stop = false;
		// Only shortens the wait: SpinInterval still waits for the result and the feature delay
		// before landing.
		fCurrentSpinTimer = 0f;
		fCurrentThrillTime = 0f;
	}

	internal IEnumerable<Symbol> all_symbols() { return _symbol_arr; }
}
