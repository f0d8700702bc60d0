// Stand-in for a native media decoder's COM type library (no package registry serves it): the
// decoder interface, only the members the video channels call. The decoder itself is the COM
// class the program creates by its CLSID; where it is not installed that creation fails, as it
// does with the real library.

namespace NetMediaDecodeLib
{
    /// <summary>
    /// 流媒体解码器 (COM)
    /// </summary>
    public interface NetMediaDecode
    {
        void Init();
        void StartPlayback(string url, string param);
        void Play();
        void Pause();
        void Scale(float speed);
        void setParameter(string name, string value);
        void CapturePicture(string path);
        void StartSaveFile(string path, int type);
        void StopSaveFile();
        void StopDownload();
        string RealStartTime { get; }
        string RealEndTime { get; }
        int PlayTime { get; }
        int BitRate { get; }
        int ErrorCode { get; }
        string ErrorText { get; }
        double LoseRate { get; }
        int VideoFPS { get; }
    }
}
