// Stand-in for the video player library's MediaStates (namespace
// Vlc.DotNet.Core.Interops.Signatures): the states a player reports, with the library's values.
namespace Vlc.DotNet.Core.Interops.Signatures
{
    public enum MediaStates
    {
        NothingSpecial = 0,
        Playing = 3,
        Paused = 4,
        Error = 7
    }
}
