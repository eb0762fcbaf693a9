using UnityEngine;

/// <summary>
/// The advertisement button of a slot screen (no ad is shown).
/// </summary>
public class AdvertisementTypeClick : MonoBehaviour { }
