using UnityEngine;

/// <summary>
/// The piggy pot shown over the reels.
/// </summary>
public class RtpppPotSystem : MonoBehaviour
{
}
