namespace Torvotor.NorbeNix
{
    /// <summary>
    /// The button opening and closing the down menu.
    /// </summary>
    public class UIDownMenuButton : UIAnimatedButtonClick
    {
    }
}
