/*
 * Displays a single line of subtitle text, set either from a localization hash or from a literal
 * string.
 */
namespace UserInterface
{
    public class UISubtitle : UIBaseEZ2
    {
        [UnityEngine.SerializeField] private UITextComponent textOutput;
        
        public void SetTextByLocaHash(int locaHash)
        {
            textOutput.SetTextByLocaHash(locaHash);
        }

        public void SetTextByString(string text)
        {
            textOutput.SetText(text);
        }
    }
}
