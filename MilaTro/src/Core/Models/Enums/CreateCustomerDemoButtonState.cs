/*
 * Names three customer demo button states: sign in, blank and finish.
 */
namespace MilaTro.Core.Models.Enums
{
    public enum CreateCustomerDemoButtonState
    {
        SIGNIN,
        BLANK,
        FINISH
    }
}
