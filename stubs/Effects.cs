// Stand-ins for two shader effects from the asset store, SoftMasking.SoftMask and _2dxFX_Twist:
// there is no renderer here, so they are plain components holding what the game sets.
using UnityEngine;

namespace SoftMasking
{
    public class SoftMask : MonoBehaviour { }
}

public class _2dxFX_Twist : MonoBehaviour
{
    public float Distortion;
    public float _Alpha = 1;
}
