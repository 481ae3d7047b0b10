/*
 * A GMButton subclass that declares no members of its own.
 */
using GentlyUI.UIElements;

namespace UserInterface
{
   public class UIInteractionPoint : GMButton
   {
   }
}
