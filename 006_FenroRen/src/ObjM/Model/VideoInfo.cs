/*
 * Plain holder for a video stream's bit rate, frame rate, error code, loss rate and channel.
 */
namespace FenroRen.ObjM.Model
{
    public class VideoInfo
    {
        public int bitRate;
        public int frameRate;
        public int errorCode;
        public double lostRate;
        public VideoChannel channel;
    }
}
