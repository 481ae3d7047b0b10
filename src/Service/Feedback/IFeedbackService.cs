/*
 * Contract for the feedback window and the legal agreement dialog: opening, closing with an agreed
 * flag, showing details, an open query, and a Tick.
 */
using Framework.Services;
using Generator;
using UserInterface;

namespace Service.Feedback;

[EZService]
public interface IFeedbackService : IService
{
    void Tick();
    bool IsOpen();
    void OpenFeedbackWindow();
    void OpenLegalAgreement(bool checkOptionFlag, UIDef_LegalAgreementDialogData data);
    void CloseLegalAgreement(bool agreed, UIDef_LegalAgreementDialogData data);
    void OpenLegalAgreementDetails();
}
