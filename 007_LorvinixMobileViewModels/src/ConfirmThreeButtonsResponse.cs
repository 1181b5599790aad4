/*
 * Which of the three buttons of a confirmation prompt the user chose, by role.
 */
namespace Lorvinix.Mobile.ViewModels
{
    public enum ConfirmThreeButtonsResponse
    {
        Positive = 0,
        Negative = 1,
        Neutral = 2,
    }
}
