/*
 * Stand-in for the VoxelBusters native plugins: the demo base class the game's WebViewDemo derives from.
 */
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
    public class NPDisabledFeatureDemo : MonoBehaviour
    {
    }
}
