/*
 * Holds reel spin timing as serializable Inspector data: one SpinControlParm each for normal and
 * free spins, plus sets of chasing speeds. It has no logic of its own.
 */
using System;
using UnityEngine;

/// <summary>
/// The reel timing set in the Inspector: normal and free-spin rolls, and the chasing speeds.
/// </summary>
public class ReelControlManager : MonoBehaviour
{
	[Serializable]
	public struct SpinControlParm
	{
		public bool isTypeNormal;
		public bool isTypeStacked;
		public bool isTypeBolw;
		public bool isDelayReelUse;
		/// <summary>
		/// A speed index: × 0.2 × 3500 units a second.
		/// </summary>
		public float fSpinSpeed;
		public float fSpinTime;
		public float fSpinInterval;
		public float fStartUpDelay;
		public float fStartUpTime;
		public float fStartUpHeight;
		public float fStartDownDelayTime;
		public float fDownTime;
		public float fDelayDownTime;
		public float fReelStopHeight;
		public int nReelIntervalCount;
		public int nSelectedStackedCnt;
		public int nSpinStackedCnt;
		public float nDelayReelSpeed;
		public int[] arrNSpecialType;
		public uint[] arrNSelectedStackedSymbold;
		public int[] arrNFeatureId;
	}

	[Serializable]
	public class SpecialChasingParm
	{
		public float fType1StartSpeed, fType1UseTime, fType1Minimum, fType1DownTime;
		public float fType2StartSpeed, fType2Minimum, fType2UseTime, fType2EndTime, fType2FastStartTime;
	}

	[Serializable]
	public class ChasingParm
	{
		public float nSpinSpeed;
		public SpecialChasingParm sSpecialChasing = new SpecialChasingParm();
	}

	/// <summary>
	/// SpinControlParm is a struct, so copying Normal or FreeSpin copies its numbers while its
	/// arrays stay shared by reference. For example, fSpinSpeed 5 gives 5 × 0.2 × 3500 = 3500 units
	/// a second.
	/// </summary>
	public SpinControlParm Normal;
	public SpinControlParm FreeSpin;
	public SpecialChasingParm SpecialChasing = new SpecialChasingParm();
	/// <summary>
	/// Starts empty rather than null, so callers can check Length before the Inspector fills it.
	/// </summary>
	public ChasingParm[] arrChasingParam = new ChasingParm[0];
}
