namespace Torvotor
{
    /// <summary>
    /// A pop-up or panel that buttons can open, close and send their text clicks to.
    /// </summary>
    public interface IPopUpInterface
    {
        void Show();
        void Close();
        void ButtonTextClick(string name);
    }
}
