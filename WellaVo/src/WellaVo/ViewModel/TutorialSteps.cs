/*
 * Setup tutorial steps in their order; Start is another name for Langue, which has value zero and
 * is also the default.
 */
namespace WellaVo.ViewModel
{
    public enum TutorialSteps
    {
        Langue,
        Intro,
        License,
        MetatraderWizard,
        Telegram,
        TransfertChats,
        MonneyManagement,
        SmartIxtario,
        Start = Langue
    }
}
