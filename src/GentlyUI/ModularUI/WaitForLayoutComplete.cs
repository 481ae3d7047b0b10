using UnityEngine;

namespace GentlyUI.ModularUI
{
    /// <summary>
    /// Yield instruction that waits until the layout pass of the current frame is done, i.e. it
    /// resumes in the next frame.
    /// </summary>
    public class WaitForLayoutComplete : CustomYieldInstruction
    {
        readonly int frame;

        public WaitForLayoutComplete()
        {
            frame = Time.frameCount;
        }

        public override bool keepWaiting => Time.frameCount <= frame;
    }
}
