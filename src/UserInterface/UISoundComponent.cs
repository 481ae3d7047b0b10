/*
 * Supplies click, disabled and hovered sound hashes through virtual properties. The base class
 * returns its private fields, while UIRubberButtonSoundComponent overrides all three properties
 * with fixed hashes.
 */
using UnityEngine;
namespace UserInterface {
    public class UIRubberButtonSoundComponent : UISoundComponent {
        public override int ClickSoundHash => 852699250;
        public override int DisabledSoundHash => 864259986;
        public override int HoveredSoundHash => 1295127786;
    }

    public class UISoundComponent : MonoBehaviour { 

    #region Inspector

    private int clickSoundHash;
    private int disabledSoundHash;
    private int hoveredSoundHash;

    public virtual int ClickSoundHash => clickSoundHash;
    public virtual int DisabledSoundHash => disabledSoundHash;
    public virtual int HoveredSoundHash => hoveredSoundHash;

    #endregion Inspector

}
}
