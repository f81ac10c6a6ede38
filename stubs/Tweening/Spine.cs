// Stand-in for spine-unity's Spine.Unity.SkeletonAnimation, written from the game's callers: a component whose
// AnimationName the game sets to restart the box animation (nothing is drawn here, the name is only kept).
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        /// <summary>The animation playing; setting it (re)starts that animation, "" or null clears it.</summary>
        public string AnimationName { get; set; }
    }
}
