// Stand-in for the base of the maker's ad-network wrappers (the ad network, AdMob, is not rebuilt):
// no ad is ever loaded, so nothing ever waits for a full-screen ad.
namespace Torvotor.Utils
{
    public abstract class AdsBase
    {
        /// <summary>
        /// True while a full-screen ad is about to show (the game then holds its jingle).
        /// </summary>
        public bool WaitingForFullScreen { get; }
    }
}
