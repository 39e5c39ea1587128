// Stand-in for XNA Framework 3.1: MediaPlayer. No song is ever played, so stopping does nothing.
namespace Microsoft.Xna.Framework.Media
{
    public static class MediaPlayer
    {
        public static void Stop()
        {
        }
    }
}
