namespace Torvotor.NorbeNix
{
    /// <summary>
    /// The button opening and closing the strumming menu.
    /// </summary>
    public class UIStrummingMenuButton : UIAnimatedButtonClick
    {
    }
}
