/*
 * Shows a legal agreement prompt with a details button and accept and decline buttons; the prompt
 * text depends on the agreement type carried in the dialog data. Every button hands off to the
 * feedback service, and accept and decline pass the stored data back along with the choice, so the
 * service knows which agreement was answered.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using UnityEngine;
using UnityEngine.UI;
using Data;

namespace UserInterface {
    public class UIDef_DialogLegalAgreement : UIDefinitionEZ2 {
        [InjectService]
        private Service.Feedback.IFeedbackService feedbackService;

        private UIDef_LegalAgreementDialogData data;
        
        public UIDef_DialogLegalAgreement(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            // The data must be a UIDef_LegalAgreementDialogData, since it is cast and its type is
            // read straight away; it is kept for the Agree and Disagree calls.
            this.data = (UIDef_LegalAgreementDialogData) data;
            AddLocalizedHeader("MainMenu/mm_header_noClose", (int)LocaHashes.name_legalAgreementPromptDialog);
            AddContent("MainMenu/mm_content");
            AddContent("MainMenu/mm_contentSimpleWrapper");
            
            // The Feedback type swaps in its own description; any other type keeps the generic
            // text.
            int textHash =  (int)LocaHashes.desc_legalAgreementPromptDialog;

            if (this.data.type == UIDef_LegalAgreementDialogData.LegalAgreementType.Feedback)
            {
                textHash = (int) LocaHashes.desc_legalAgreementPromptDialog_feedback;
            }
               
            AddLocalizedText("MainMenu/mm_text", textHash, TMPro.TextAlignmentOptions.Left);
            AddLocalizedButton("MainMenu/mm_button_label", ShowDetails, (int)LocaHashes.name_legalAgreementPromptDetailsDialog);
            
            // Accept and decline sit in a stretched row inside the wrapper, below the details
            // button.
            AddContent("MainMenu/mm_rowStretched");
            AddLocalizedButton("MainMenu/mm_button_labelIcon", Agree, (int)LocaHashes.name_generic_accept, UIData.UIIcons.GetIconSprite("checkmark"));
            AddLocalizedButton("MainMenu/mm_button_labelIcon", Disagree, (int)LocaHashes.name_generic_decline, UIData.UIIcons.GetIconSprite("none-icon"));
            EndContent();
            EndContent();
            EndContent();
        }

        private void Agree()
        {
            feedbackService.CloseLegalAgreement(true, data);
        }

        private void Disagree()
        {
            feedbackService.CloseLegalAgreement(false, data);
        }

        private void ShowDetails()
        {
            feedbackService.OpenLegalAgreementDetails();
        }
    }
}
