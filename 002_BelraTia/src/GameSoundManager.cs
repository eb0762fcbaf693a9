/*
 * Holds a slot machine's sound clips with their loudness, volume and delay settings as
 * Inspector-editable fields; it has no behaviour of its own.
 */
using System;
using UnityEngine;

/// <summary>
/// A machine's sounds, set in the Inspector; SoundPlayer plays them.
/// </summary>
public class GameSoundManager : MonoBehaviour
{
	[Serializable]
	public class SND_PARAM
	{
		public AudioClip Audio;
		/// <summary>
		/// Defaults to 1 until it is changed in the Inspector.
		/// </summary>
		public float fLoundness = 1f;
	}

	[Serializable]
	public class SND_PARM_TIME
	{
		public AudioClip Audio;
		public float fLoundness = 1f;
		/// <summary>
		/// Has no initializer, so it starts at 0.
		/// </summary>
		public float fDelayTime;
	}

	[Serializable]
	public class SND_PARAM_VOLUME
	{
		public AudioClip Audio;
		public float fVolume = 1f;
	}

	/// <summary>
	/// Arrays start empty rather than null, so code can read Length before the Inspector fills
	/// them; single entries are likewise created up front.
	/// </summary>
	public SND_PARAM[] SubSound = new SND_PARAM[0];
	public SND_PARAM[] arrSndReelStop = new SND_PARAM[0];
	public SND_PARAM[] arrSndScatterStop = new SND_PARAM[0];
	public SND_PARAM[] arrSndBonusStop = new SND_PARAM[0];
	public SND_PARAM[] arrSndJackpotStop = new SND_PARAM[0];
	public SND_PARAM sndChasing = new SND_PARAM();
	public SND_PARAM sndChasingJackpot = new SND_PARAM();
	public SND_PARAM sndChasingSelf = new SND_PARAM();
	public SND_PARAM sndChasingSlow = new SND_PARAM();
	public SND_PARAM sndCoinsCounting = new SND_PARAM();
	public SND_PARAM sndCoinsCountEnd = new SND_PARAM();
	public SND_PARM_TIME sndWin = new SND_PARM_TIME();
	public SND_PARM_TIME sndReSpinWin = new SND_PARM_TIME();
	public SND_PARM_TIME sndFeatureSpinWin = new SND_PARM_TIME();
	public SND_PARM_TIME sndSpecialWinScatter = new SND_PARM_TIME();
	public SND_PARM_TIME SndBgmReSpin = new SND_PARM_TIME();
	public SND_PARM_TIME SndBgmFreeGameSpin = new SND_PARM_TIME();
	public SND_PARM_TIME SndBgmAnnounce = new SND_PARM_TIME();
	public AudioClip sndSpecialWinBonus;
	public AudioClip sndSpecialBgScatter;
	public AudioClip sndStart;
	public AudioClip sndResultCoinsCounting;
	public AudioClip sndResultCoinsCountEnd;
	public AudioClip sndWindowCoinsCounting;
	public AudioClip sndJackPotUI;
	public AudioClip sndJackpot;
	public AudioClip sndBigWin;
	public AudioClip sndMegaWin;
	public AudioClip sndUltraWin;
	public AudioClip sndGrandWin;
	public AudioClip sndEpicWin;
}
